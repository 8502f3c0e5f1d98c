/*
 * Maps the flat exports of the native burning library onto static extern methods grouped by object
 * type. A native object is an opaque IntPtr handle. It comes from a Create* function or from
 * another object's accessor, is passed first to the calls that act on it, and goes to its
 * *_release function when its type declares one. Managed code receives progress and answers
 * continue-or-stop questions through sequential classes of delegates led by a Context pointer,
 * registered with *_setCallback calls. Errors are read by passing an object's *_error handle to
 * the ErrorInfo functions.
 */
using System;
using System.Runtime.InteropServices;

namespace SolteLin.Burner
{
    /// <summary>
    /// P/Invoke declarations of the native Burner library (SolteLinBurnerNative).
    /// Strings are UTF-16; string getters return a pointer owned by the native object.
    /// </summary>
    internal static class NativeAPI
    {
        /// <summary>
        /// Every import below names this library and sets neither CallingConvention nor CharSet, so
        /// it uses the platform default calling convention. Strings would default to ANSI, which is
        /// why the string parameters carry MarshalAs(LPWStr) to cross as UTF-16.
        /// </summary>
        const string Lib = "SolteLinBurnerNative";

        #region Callbacks

        /// <summary>
        /// These delegates have no UnmanagedFunctionPointer attribute, so their function pointers
        /// also use the platform default convention. The marshaler copies devicePath from a native
        /// UTF-16 pointer into a managed string for the length of the call. arrival arrives as a
        /// four-byte BOOL.
        /// </summary>
        internal delegate void EngineCallback_onDeviceChange([MarshalAs(UnmanagedType.LPWStr)] string devicePath, int deviceIndex, bool arrival, IntPtr context);
        internal delegate void EngineCallback_onMediaChange([MarshalAs(UnmanagedType.LPWStr)] string devicePath, int deviceIndex, bool arrival, IntPtr context);

        /// <summary>
        /// Field order must match the native struct exactly: Context first, then the two function
        /// pointers. The class is passed by reference, and because it holds delegates it is not
        /// blittable. The marshaler therefore builds a temporary unmanaged copy that exists only
        /// during the Engine_setCallback call. The delegate objects must stay referenced in managed
        /// code while the engine may still call them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal class EngineCallbackC
        {
            /// <summary>
            /// Opaque pointer for the callee. Every delegate in this struct also takes an IntPtr
            /// context as its last parameter, the slot for carrying it back.
            /// </summary>
            public IntPtr Context;
            public EngineCallback_onDeviceChange onDeviceChange;
            public EngineCallback_onMediaChange onMediaChange;
        }

        /// <summary>
        /// The bool return goes back as a four-byte BOOL, giving the native reader a yes/no answer.
        /// Erase and format progress come as a double.
        /// </summary>
        internal delegate bool DeviceCallback_onContinueReading(IntPtr context);
        internal delegate void DeviceCallback_onEraseProgress(double progress, IntPtr context);
        internal delegate void DeviceCallback_onFormatProgress(double progress, IntPtr context);
        /// <summary>
        /// Reports a read range as start, end and current LBA, which are signed int, plus an
        /// unsigned block count.
        /// </summary>
        internal delegate void DeviceCallback_onRead(int startLba, int endLba, int currentLba, uint blocks, IntPtr context);
        /// <summary>
        /// Lead-in and lead-out progress arrive as blocks done against allBlocks, both uint. A
        /// fraction can be formed as blocks / (double)allBlocks, for example 150 of 600 gives 0.25;
        /// allBlocks of 0 has to be checked before dividing.
        /// </summary>
        internal delegate void DeviceCallback_onWriteLeadIn(uint blocks, uint allBlocks, IntPtr context);
        internal delegate void DeviceCallback_onWriteLeadOut(uint blocks, uint allBlocks, IntPtr context);

        /// <summary>
        /// Same layout rule as EngineCallbackC: Context, then the six function pointers in this
        /// exact order. It is registered through Device_setCallback, and its delegates need the
        /// same keep-alive handling.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal class DeviceCallback_C
        {
            public IntPtr Context;
            public DeviceCallback_onContinueReading onContinueReading;
            public DeviceCallback_onEraseProgress onEraseProgress;
            public DeviceCallback_onFormatProgress onFormatProgress;
            public DeviceCallback_onRead onRead;
            public DeviceCallback_onWriteLeadIn onWriteLeadIn;
            public DeviceCallback_onWriteLeadOut onWriteLeadOut;
        }

        /// <summary>
        /// The continue delegates return a bool answer. Progress delegates report current against
        /// all as uint. Status delegates receive an AudioCDStatus as its underlying integer.
        /// OnWriteTrack reports a track index and a whole-number percent.
        /// </summary>
        internal delegate bool AudioCD_OnContinueWrite(IntPtr context);
        internal delegate bool AudioCD_OnContinueRead(IntPtr context);
        internal delegate void AudioCD_OnWriteProgress(uint current, uint all, IntPtr context);
        internal delegate void AudioCD_OnReadProgress(uint current, uint all, IntPtr context);
        internal delegate void AudioCD_OnWriteStatus(AudioCDStatus status, IntPtr context);
        internal delegate void AudioCD_OnReadStatus(AudioCDStatus status, IntPtr context);
        internal delegate void AudioCD_OnWriteTrack(int trackIndex, int percentWritten, IntPtr context);

        /// <summary>
        /// Registered through AudioCD_setCallback. The layout is Context followed by the seven
        /// delegates, in the order the native struct declares them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal class AudioCDCallback
        {
            public IntPtr Context;
            public AudioCD_OnContinueWrite OnContinueWrite;
            public AudioCD_OnContinueRead OnContinueRead;
            public AudioCD_OnWriteProgress OnWriteProgress;
            public AudioCD_OnReadProgress OnReadProgress;
            public AudioCD_OnWriteStatus OnWriteStatus;
            public AudioCD_OnReadStatus OnReadStatus;
            public AudioCD_OnWriteTrack OnWriteTrack;
        }

        /// <summary>
        /// Data-disc progress counts bytes as long rather than the uint counts of the CD callbacks,
        /// wide enough for totals past the 4 GiB limit of a uint.
        /// </summary>
        internal delegate bool DataDisc_OnContinueWrite(IntPtr context);
        internal delegate void DataDisc_OnProgress(long bytesWritten, long all, IntPtr context);
        internal delegate void DataDisc_OnStatus(DataDiscStatus status, IntPtr context);
        /// <summary>
        /// The file name arrives as UTF-16 and is copied into a managed string. fileNumber and
        /// percentWritten are plain ints.
        /// </summary>
        internal delegate void DataDisc_OnFileStatus(int fileNumber, [MarshalAs(UnmanagedType.LPWStr)] string filename, int percentWritten, IntPtr context);

        /// <summary>
        /// Layout is Context, OnContinueWrite, OnProgress, OnStatus, OnFileStatus. Passed to
        /// DataDisc_setCallback.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal class DataDiscCallback
        {
            public IntPtr Context;
            public DataDisc_OnContinueWrite OnContinueWrite;
            public DataDisc_OnProgress OnProgress;
            public DataDisc_OnStatus OnStatus;
            public DataDisc_OnFileStatus OnFileStatus;
        }

        internal delegate bool DiscLayoutCallback_onContinueWrite(IntPtr context);
        internal delegate void DiscLayoutCallback_onFileCompleteWithPath([MarshalAs(UnmanagedType.LPWStr)] string sourcePath, [MarshalAs(UnmanagedType.LPWStr)] string layoutPath, IntPtr context);
        /// <summary>
        /// Each file is identified by both its source path and its layout path. nativeError is
        /// passed through as a raw pointer and is not converted into a managed object.
        /// </summary>
        internal delegate void DiscLayoutCallback_onFileErrorWithPath([MarshalAs(UnmanagedType.LPWStr)] string sourcePath, [MarshalAs(UnmanagedType.LPWStr)] string layoutPath, IntPtr nativeError, IntPtr context);
        /// <summary>
        /// pos and all are both int progress counters.
        /// </summary>
        internal delegate void DiscLayoutCallback_onProgress(int pos, int all, IntPtr context);

        /// <summary>
        /// Layout is Context followed by the four delegates, registered with
        /// DiscLayout_setCallback. The delegates must outlive the layout's use of them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal class DiscLayoutCallback
        {
            public IntPtr Context;
            public DiscLayoutCallback_onContinueWrite onContinueWrite;
            public DiscLayoutCallback_onFileCompleteWithPath onFileCompleteWithPath;
            public DiscLayoutCallback_onFileErrorWithPath onFileErrorWithPath;
            public DiscLayoutCallback_onProgress onProgress;
        }

        /// <summary>
        /// Receives the original and the proposed layout path as UTF-16 strings and returns a bool
        /// answer as a four-byte BOOL.
        /// </summary>
        internal delegate bool DiscArchiveCallback_onRequestRename([MarshalAs(UnmanagedType.LPWStr)] string originalLayoutPath, [MarshalAs(UnmanagedType.LPWStr)] string newLayoutPath, IntPtr context);
        internal delegate void DiscArchiveCallback_onSourceFileErrorWithPath([MarshalAs(UnmanagedType.LPWStr)] string sourcePath, [MarshalAs(UnmanagedType.LPWStr)] string layoutPath, IntPtr nativeError, IntPtr context);

        /// <summary>
        /// Context plus two delegates, registered through DiscArchive_setCallback.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal class DiscArchiveCallback
        {
            public IntPtr Context;
            public DiscArchiveCallback_onRequestRename onRequestRename;
            public DiscArchiveCallback_onSourceFileErrorWithPath onSourceFileErrorWithPath;
        }

        /// <summary>
        /// add receives a native data-file handle and a long maxIncrement and returns bool. size
        /// takes only the context and returns a long.
        /// </summary>
        internal delegate bool DiscArchiveFooterPolicy_add(IntPtr nativeDataFile, long maxIncrement, IntPtr context);
        internal delegate long DiscArchiveFooterPolicy_size(IntPtr context);

        /// <summary>
        /// Handed to DiscArchive_setFooterPolicy. Its delegates must remain referenced while the
        /// archive can still query the policy.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal class DiscArchiveFooterPolicy
        {
            public IntPtr Context;
            public DiscArchiveFooterPolicy_add add;
            public DiscArchiveFooterPolicy_size size;
        }

        /// <summary>
        /// Disc-copy progress is uint position against all. onTrackStatus reports a track index and
        /// a percent.
        /// </summary>
        internal delegate bool DiscCopyCallback_onContinueCopy(IntPtr context);
        internal delegate void DiscCopyCallback_onProgress(uint position, uint all, IntPtr context);
        internal delegate void DiscCopyCallback_onStatus(DiscCopyStatus status, IntPtr context);
        internal delegate void DiscCopyCallback_onTrackStatus(int trackIndex, int percent, IntPtr context);

        /// <summary>
        /// Layout is Context, onContinueCopy, onProgress, onStatus, onTrackStatus, registered with
        /// DiscCopy_setCallback.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal class DiscCopyCallback_C
        {
            public IntPtr Context;
            public DiscCopyCallback_onContinueCopy onContinueCopy;
            public DiscCopyCallback_onProgress onProgress;
            public DiscCopyCallback_onStatus onStatus;
            public DiscCopyCallback_onTrackStatus onTrackStatus;
        }

        /// <summary>
        /// These delegates let native code drive stream operations that are implemented in managed
        /// code. Each operation is one delegate, and all of them receive the same context pointer.
        /// </summary>
        internal delegate bool StreamOpenCallback(IntPtr context);
        internal delegate void StreamCloseCallback(IntPtr context);
        internal delegate bool StreamIsOpenCallback(IntPtr context);
        internal delegate bool StreamCanReadCallback(IntPtr context);
        internal delegate bool StreamCanWriteCallback(IntPtr context);
        internal delegate bool StreamCanSeekCallback(IntPtr context);
        /// <summary>
        /// buffer is native memory of bufferSize bytes. The callback fills it and stores the count
        /// in totalRead, which is passed by reference so the native caller sees the new value. For
        /// example, a read that fills 1000 bytes of a 4096-byte buffer sets totalRead to 1000.
        /// </summary>
        internal delegate bool StreamReadCallback(IntPtr buffer, int bufferSize, ref int totalRead, IntPtr context);
        /// <summary>
        /// dataSize bytes are available at buffer. The callback has to consume them before
        /// returning, since the pointer belongs to the native caller.
        /// </summary>
        internal delegate bool StreamWriteCallback(IntPtr buffer, int dataSize, IntPtr context);
        /// <summary>
        /// Size, position and seek offsets are all 64-bit long.
        /// </summary>
        internal delegate long StreamSizeCallback(IntPtr context);
        internal delegate long StreamPositionCallback(IntPtr context);
        internal delegate bool StreamSeekCallback(long position, IntPtr context);

        /// <summary>
        /// Used by AudioInput_setStream, AudioOutput_setStream, DataDisc_writeImageToDiscEx and
        /// DataFile_setDataStream. It has twelve fields, Context and eleven delegates, in native
        /// order. Any reordering breaks the native side's view of the function table.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal class StreamCallback
        {
            public IntPtr Context;
            public StreamOpenCallback Open;
            public StreamCloseCallback Close;
            public StreamIsOpenCallback IsOpen;
            public StreamCanReadCallback CanRead;
            public StreamCanWriteCallback CanWrite;
            public StreamCanSeekCallback CanSeek;
            public StreamReadCallback Read;
            public StreamWriteCallback Write;
            public StreamSizeCallback Size;
            public StreamPositionCallback Position;
            public StreamSeekCallback Seek;
        }

        /// <summary>
        /// Holds only IntPtr and uint fields, so the class is blittable. The marshaler pins it and
        /// passes its address to Device_lockOutputBufferEx instead of copying, which lets values
        /// the native side stores into it show up in the managed object.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal class OutputBufferContainerC
        {
            /// <summary>
            /// Sizes are counted in blocks, not bytes. With blockSize 2048, buffer1SizeInBlocks 16
            /// spans 32768 bytes.
            /// </summary>
            public IntPtr buffer1;
            public uint buffer1SizeInBlocks;
            public IntPtr buffer2;
            public uint buffer2SizeInBlocks;
            public uint blockSize;
        }

        /// <summary>
        /// Also blittable and pinned when passed. It carries a pointer with its length in bytes for
        /// CDText_getRawData, ScsiInterface_getSense and DVDMinusMediaInfo_manufacturerID3.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal class BufferDataContainerC
        {
            public IntPtr buffer;
            public uint bufferSizeInBytes;
        }

        #endregion

        #region Engine

        /// <summary>
        /// The engine handle is the root of device access. Engine_createDeviceEnumerator and
        /// Engine_createDeviceFromHandle derive further handles from it, Engine_initialize returns
        /// a bool result, and Engine_release frees it.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr CreateEngine();
        /// <summary>
        /// The callback class is copied to unmanaged memory only for this call. Its delegates must
        /// stay referenced on the managed side while device or media change notifications can still
        /// arrive.
        /// </summary>
        [DllImport(Lib)] internal static extern void Engine_setCallback(IntPtr engine, EngineCallbackC callback);
        [DllImport(Lib)] internal static extern IntPtr Engine_createDeviceEnumerator(IntPtr engine);
        [DllImport(Lib)] internal static extern IntPtr Engine_createDeviceFromHandle(IntPtr engine, IntPtr handle);
        /// <summary>
        /// Returns a handle that ErrorInfo_code, ErrorInfo_facility and ErrorInfo_messageString
        /// read. Each *_error function in this class returns a handle of this kind.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr Engine_error(IntPtr engine);
        [DllImport(Lib)] internal static extern bool Engine_initialize(IntPtr engine);
        [DllImport(Lib)] internal static extern void Engine_shutdown(IntPtr engine);
        [DllImport(Lib)] internal static extern void Engine_release(IntPtr engine);

        #endregion

        #region DeviceEnum

        /// <summary>
        /// String getters return IntPtr because a string return type would make the marshaler free
        /// the native buffer with CoTaskMemFree after copying it. PtrToStringUni copies up to the
        /// first null character, returns null for a zero pointer, and so takes the text before the
        /// owning object can be released.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr DeviceEnum_callerName(IntPtr deviceEnum);
        internal static string DeviceEnum_callerNameString(IntPtr deviceEnum) { return Marshal.PtrToStringUni(DeviceEnum_callerName(deviceEnum)); }
        [DllImport(Lib)] internal static extern void DeviceEnum_setCallerName(IntPtr deviceEnum, [MarshalAs(UnmanagedType.LPWStr)] string value);
        /// <summary>
        /// Bounds the index passed to DeviceEnum_createDevice.
        /// </summary>
        [DllImport(Lib)] internal static extern int DeviceEnum_count(IntPtr deviceEnum);
        /// <summary>
        /// exclusiveAccess goes through as a four-byte BOOL. The returned device handle is freed
        /// with Device_release.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr DeviceEnum_createDevice(IntPtr deviceEnum, int index, bool exclusiveAccess);
        /// <summary>
        /// Opens a device by its system path, passed as UTF-16, instead of by enumeration index.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr DeviceEnum_createDeviceFromSystemPath(IntPtr deviceEnum, [MarshalAs(UnmanagedType.LPWStr)] string systemPath, bool exclusiveAccess);
        [DllImport(Lib)] internal static extern IntPtr DeviceEnum_error(IntPtr deviceEnum);
        /// <summary>
        /// Device handles obtained through the enumerator have their own Device_release function.
        /// </summary>
        [DllImport(Lib)] internal static extern void DeviceEnum_release(IntPtr deviceEnum);

        #endregion

        #region Device

        /// <summary>
        /// The feature accessors cdFeatures, dvdFeatures and bdFeatures return sub-object handles
        /// whose types declare no release function here. The read* calls such as readDiscInfo,
        /// readToc and readTrackInfoEx return handles whose types each declare a *_release.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr Device_bdFeatures(IntPtr device);
        [DllImport(Lib)] internal static extern bool Device_bdWriteVerify(IntPtr device);
        [DllImport(Lib)] internal static extern void Device_setBDWriteVerify(IntPtr device, bool value);
        /// <summary>
        /// Background-format progress is a double, read next to the BgFormatStatus enum that the
        /// following call returns.
        /// </summary>
        [DllImport(Lib)] internal static extern double Device_bgFormatProgress(IntPtr device);
        [DllImport(Lib)] internal static extern BgFormatStatus Device_bgFormatStatus(IntPtr device);
        /// <summary>
        /// The callback class is copied only for this call. The delegates must be kept alive while
        /// the device can still report progress.
        /// </summary>
        [DllImport(Lib)] internal static extern void Device_setCallback(IntPtr device, DeviceCallback_C callback);
        [DllImport(Lib)] internal static extern IntPtr Device_cdFeatures(IntPtr device);
        /// <summary>
        /// Takes a CDText handle such as one built with CreateCDText.
        /// </summary>
        [DllImport(Lib)] internal static extern bool Device_setCDTextForWriting(IntPtr device, IntPtr cdText);
        [DllImport(Lib)] internal static extern void Device_clearOutputBuffer(IntPtr device);
        [DllImport(Lib)] internal static extern bool Device_closeDisc(IntPtr device);
        [DllImport(Lib)] internal static extern bool Device_closeLastSession(IntPtr device);
        /// <summary>
        /// trackNumber is ushort, so it covers 0 to 65535.
        /// </summary>
        [DllImport(Lib)] internal static extern bool Device_closeTrack(IntPtr device, ushort trackNumber);
        /// <summary>
        /// Returns a QSubChannel handle decoded from rawCdData in the given format. The handle is
        /// freed with QSubChannel_release.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr Device_createQSubChannel(IntPtr device, SubChannelFormat channelFormat, IntPtr rawCdData);
        [DllImport(Lib)] internal static extern IntPtr Device_createScsiInterface(IntPtr device);
        /// <summary>
        /// Returns a SpeedEnum handle, freed with SpeedEnum_release. Its SpeedDescriptor items have
        /// no release function.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr Device_createWriteSpeedEnumerator(IntPtr device);
        [DllImport(Lib)] internal static extern IntPtr Device_description(IntPtr device);
        internal static string Device_descriptionString(IntPtr device) { return Marshal.PtrToStringUni(Device_description(device)); }
        /// <summary>
        /// Scans blocksToScan blocks starting at trackStartLba and returns the detected TrackType.
        /// </summary>
        [DllImport(Lib)] internal static extern TrackType Device_detectTrackType(IntPtr device, int trackStartLba, int blocksToScan);
        [DllImport(Lib)] internal static extern IntPtr Device_deviceHandle(IntPtr device);
        [DllImport(Lib)] internal static extern bool Device_disableMCN(IntPtr device);
        [DllImport(Lib)] internal static extern bool Device_dismount(IntPtr device);
        /// <summary>
        /// Returned as ushort, a 16-bit value the same width as a UTF-16 code unit.
        /// </summary>
        [DllImport(Lib)] internal static extern ushort Device_driveLetter(IntPtr device);
        [DllImport(Lib)] internal static extern IntPtr Device_dvdFeatures(IntPtr device);
        [DllImport(Lib)] internal static extern bool Device_dvdWriteVerify(IntPtr device);
        [DllImport(Lib)] internal static extern void Device_setDVDWriteVerify(IntPtr device, bool value);
        /// <summary>
        /// Two independent flags: one for the tray action and one for the medium lock.
        /// </summary>
        [DllImport(Lib)] internal static extern bool Device_eject(IntPtr device, bool eject, bool unlockMedium);
        [DllImport(Lib)] internal static extern bool Device_enableMCN(IntPtr device);
        /// <summary>
        /// The end-session and end-track calls differ per medium. BD takes both closeSession and
        /// closeDisc, DVD takes only closeSession, and CD takes no flag.
        /// </summary>
        [DllImport(Lib)] internal static extern bool Device_endBDSession(IntPtr device, bool closeSession, bool closeDisc);
        [DllImport(Lib)] internal static extern bool Device_endBDTrack(IntPtr device, bool closeTrack);
        [DllImport(Lib)] internal static extern bool Device_endCDSession(IntPtr device);
        [DllImport(Lib)] internal static extern bool Device_endCDTrack(IntPtr device, bool closeTrack);
        [DllImport(Lib)] internal static extern bool Device_endDVDSession(IntPtr device, bool closeSession);
        [DllImport(Lib)] internal static extern bool Device_endDVDTrack(IntPtr device, bool closeTrack);
        /// <summary>
        /// erase takes only a quick flag, eraseEx takes an EraseType, and eraseProgress reports
        /// progress as a double.
        /// </summary>
        [DllImport(Lib)] internal static extern bool Device_erase(IntPtr device, bool quick);
        [DllImport(Lib)] internal static extern bool Device_eraseEx(IntPtr device, EraseType type);
        [DllImport(Lib)] internal static extern double Device_eraseProgress(IntPtr device);
        [DllImport(Lib)] internal static extern IntPtr Device_error(IntPtr device);
        [DllImport(Lib)] internal static extern bool Device_flush(IntPtr device);
        /// <summary>
        /// blocks is a uint count. waitForBackground is a four-byte BOOL.
        /// </summary>
        [DllImport(Lib)] internal static extern bool Device_format(IntPtr device, FormatType type, uint blocks, bool waitForBackground);
        /// <summary>
        /// formatParameters is a BDFormatParameters handle, freed with BDFormatParameters_release.
        /// </summary>
        [DllImport(Lib)] internal static extern bool Device_formatBD(IntPtr device, BDFormatType type, BDFormatSubType subType, IntPtr formatParameters);
        [DllImport(Lib)] internal static extern double Device_formatProgress(IntPtr device);
        [DllImport(Lib)] internal static extern int Device_internalCacheCapacity(IntPtr device);
        [DllImport(Lib)] internal static extern int Device_internalCacheUsedSpace(IntPtr device);
        [DllImport(Lib)] internal static extern bool Device_isMediaBD(IntPtr device);
        [DllImport(Lib)] internal static extern bool Device_isMediaBlank(IntPtr device);
        [DllImport(Lib)] internal static extern bool Device_isMediaCD(IntPtr device);
        [DllImport(Lib)] internal static extern bool Device_isMediaDVD(IntPtr device);
        [DllImport(Lib)] internal static extern bool Device_isMediaFormatted(IntPtr device);
        [DllImport(Lib)] internal static extern bool Device_isMediaRewritable(IntPtr device);
        [DllImport(Lib)] internal static extern bool Device_lockMedia(IntPtr device, bool lockMedia);
        /// <summary>
        /// The container is blittable and pinned, so its fields can be read after the call. blocks
        /// counts blocks in the same units as the container's size fields.
        /// </summary>
        [DllImport(Lib)] internal static extern bool Device_lockOutputBufferEx(IntPtr device, uint blocks, OutputBufferContainerC buffer);
        [DllImport(Lib)] internal static extern int Device_maxReadSpeedKb(IntPtr device);
        [DllImport(Lib)] internal static extern int Device_maxWriteSpeedKb(IntPtr device);
        /// <summary>
        /// Capacity and free space are 64-bit long. Cache capacity and used space above are int.
        /// </summary>
        [DllImport(Lib)] internal static extern long Device_mediaCapacity(IntPtr device);
        [DllImport(Lib)] internal static extern long Device_mediaFreeSpace(IntPtr device);
        [DllImport(Lib)] internal static extern long Device_mediaLayerCapacity(IntPtr device);
        [DllImport(Lib)] internal static extern MediaProfile Device_mediaProfile(IntPtr device);
        [DllImport(Lib)] internal static extern MediaReady Device_mediaState(IntPtr device);
        [DllImport(Lib)] internal static extern int Device_newSessionStartAddress(IntPtr device);
        /// <summary>
        /// Sets the start address of a new session as a signed int, the same type the getter
        /// returns.
        /// </summary>
        [DllImport(Lib)] internal static extern void Device_setNewSessionStartAddress(IntPtr device, int value);
        [DllImport(Lib)] internal static extern int Device_newTrackStartAddress(IntPtr device);
        [DllImport(Lib)] internal static extern IntPtr Device_productId(IntPtr device);
        internal static string Device_productIdString(IntPtr device) { return Marshal.PtrToStringUni(Device_productId(device)); }
        /// <summary>
        /// The native side gets only a pointer, so buffer must hold at least numberOfBlocksToRead
        /// times blockSize bytes, for example 10 × 2048 = 20480. blocksRead is passed by reference
        /// and reports how many blocks were actually read.
        /// </summary>
        [DllImport(Lib)] internal static extern bool Device_rawCDRead(IntPtr device, int startLba, SubChannelFormat channelFormat, uint blockSize, IntPtr buffer, uint numberOfBlocksToRead, ref uint blocksRead);
        /// <summary>
        /// Audio and data reads write into a TrackBuffer handle from CreateTrackBuffer.
        /// startAddress and blocks are signed int.
        /// </summary>
        [DllImport(Lib)] internal static extern bool Device_readAudio(IntPtr device, IntPtr trackBuffer, int startAddress, int blocks);
        /// <summary>
        /// sessionNumber is a byte. The scan flags and fastScanBlocks control index scanning. The
        /// result is a CDSession handle freed with CDSession_release.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr Device_readCDSessionLayout(IntPtr device, byte sessionNumber, bool performIndexScan, bool fastScan, int fastScanBlocks);
        [DllImport(Lib)] internal static extern IntPtr Device_readCDText(IntPtr device);
        [DllImport(Lib)] internal static extern bool Device_readData(IntPtr device, IntPtr trackBuffer, int startAddress, int blocks);
        [DllImport(Lib)] internal static extern IntPtr Device_readDiscInfo(IntPtr device);
        [DllImport(Lib)] internal static extern IntPtr Device_readMediaInfo(IntPtr device);
        [DllImport(Lib)] internal static extern IntPtr Device_readRawToc(IntPtr device);
        [DllImport(Lib)] internal static extern IntPtr Device_readSessionInfo(IntPtr device);
        /// <summary>
        /// Read and write speed getters and setters all use int in the units their Kb suffix names.
        /// </summary>
        [DllImport(Lib)] internal static extern int Device_readSpeedKb(IntPtr device);
        [DllImport(Lib)] internal static extern void Device_setReadSpeedKb(IntPtr device, int value);
        [DllImport(Lib)] internal static extern IntPtr Device_readToc(IntPtr device);
        [DllImport(Lib)] internal static extern IntPtr Device_readTocFromSession(IntPtr device, byte sessionNumber);
        /// <summary>
        /// Returns a TrackInfoEx handle that must be passed to TrackInfoEx_release.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr Device_readTrackInfoEx(IntPtr device, ushort trackNumber);
        [DllImport(Lib)] internal static extern void Device_refresh(IntPtr device);
        /// <summary>
        /// Two ways to reserve a track: by a block count or by an ending LBA, both uint.
        /// </summary>
        [DllImport(Lib)] internal static extern bool Device_reserveTrack(IntPtr device, uint blocks);
        [DllImport(Lib)] internal static extern bool Device_reserveTrackLBA(IntPtr device, uint endLBA);
        [DllImport(Lib)] internal static extern bool Device_reset(IntPtr device);
        [DllImport(Lib)] internal static extern IntPtr Device_revision(IntPtr device);
        internal static string Device_revisionString(IntPtr device) { return Marshal.PtrToStringUni(Device_revision(device)); }
        [DllImport(Lib)] internal static extern IntPtr Device_scsiAddress(IntPtr device);
        internal static string Device_scsiAddressString(IntPtr device) { return Marshal.PtrToStringUni(Device_scsiAddress(device)); }
        [DllImport(Lib)] internal static extern bool Device_startBDSession(IntPtr device);
        [DllImport(Lib)] internal static extern bool Device_startBDTrack(IntPtr device, uint blocks);
        /// <summary>
        /// session is a CDSession handle. simulate, closeSession and closeDisc cross as four-byte
        /// BOOLs.
        /// </summary>
        [DllImport(Lib)] internal static extern bool Device_startCDSession(IntPtr device, bool simulate, IntPtr session, WriteMethod writeMethod, bool closeSession, bool closeDisc);
        /// <summary>
        /// track is a CDTrack handle.
        /// </summary>
        [DllImport(Lib)] internal static extern bool Device_startCDTrack(IntPtr device, IntPtr track);
        [DllImport(Lib)] internal static extern bool Device_startDVDSession(IntPtr device, bool simulate, WriteMethod writeMethod, bool closeDisc);
        /// <summary>
        /// BD and DVD tracks are started with a uint block count, while a CD track is started from
        /// a CDTrack handle.
        /// </summary>
        [DllImport(Lib)] internal static extern bool Device_startDVDTrack(IntPtr device, uint blocks);
        [DllImport(Lib)] internal static extern bool Device_streaming(IntPtr device);
        [DllImport(Lib)] internal static extern void Device_setStreaming(IntPtr device, bool value);
        [DllImport(Lib)] internal static extern IntPtr Device_systemPath(IntPtr device);
        internal static string Device_systemPathString(IntPtr device) { return Marshal.PtrToStringUni(Device_systemPath(device)); }
        /// <summary>
        /// Returned as a raw uint with no enum type attached.
        /// </summary>
        [DllImport(Lib)] internal static extern uint Device_unitReadyState(IntPtr device);
        [DllImport(Lib)] internal static extern void Device_unlockOutputBuffer(IntPtr device, uint blocks);
        /// <summary>
        /// Unlike Device_unlockOutputBuffer, this variant also takes a disc address as a signed
        /// int.
        /// </summary>
        [DllImport(Lib)] internal static extern void Device_unlockOutputBufferEx(IntPtr device, uint blocks, int discAddress);
        [DllImport(Lib)] internal static extern IntPtr Device_vendor(IntPtr device);
        internal static string Device_vendorString(IntPtr device) { return Marshal.PtrToStringUni(Device_vendor(device)); }
        [DllImport(Lib)] internal static extern IntPtr Device_vendorSpecific(IntPtr device);
        internal static string Device_vendorSpecificString(IntPtr device) { return Marshal.PtrToStringUni(Device_vendorSpecific(device)); }
        /// <summary>
        /// The data at buffer spans blocks × blockSize bytes, for example 32 × 2048 = 65536 bytes.
        /// </summary>
        [DllImport(Lib)] internal static extern bool Device_writeData(IntPtr device, int startLba, IntPtr buffer, int blocks, int blockSize);
        [DllImport(Lib)] internal static extern int Device_writeSpeedKb(IntPtr device);
        [DllImport(Lib)] internal static extern void Device_setWriteSpeedKb(IntPtr device, int value);
        [DllImport(Lib)] internal static extern int Device_writeTransferRate(IntPtr device);
        /// <summary>
        /// Frees a device handle from DeviceEnum_createDevice,
        /// DeviceEnum_createDeviceFromSystemPath or Engine_createDeviceFromHandle.
        /// </summary>
        [DllImport(Lib)] internal static extern void Device_release(IntPtr device);

        #endregion

        #region CDFeatures

        /// <summary>
        /// Each CDFeatures query is a four-byte BOOL read from a handle returned by
        /// Device_cdFeatures.
        /// </summary>
        [DllImport(Lib)] internal static extern bool CDFeatures_canReadCDR(IntPtr cdFeatures);
        [DllImport(Lib)] internal static extern bool CDFeatures_canReadCDRom(IntPtr cdFeatures);
        [DllImport(Lib)] internal static extern bool CDFeatures_canReadCDRW(IntPtr cdFeatures);
        [DllImport(Lib)] internal static extern bool CDFeatures_canReadCDText(IntPtr cdFeatures);
        [DllImport(Lib)] internal static extern bool CDFeatures_canReadPackedRWChannel(IntPtr cdFeatures);
        [DllImport(Lib)] internal static extern bool CDFeatures_canReadRawRWChannel(IntPtr cdFeatures);
        [DllImport(Lib)] internal static extern bool CDFeatures_canTestWrite(IntPtr cdFeatures);
        [DllImport(Lib)] internal static extern bool CDFeatures_canWriteCDR(IntPtr cdFeatures);
        [DllImport(Lib)] internal static extern bool CDFeatures_canWriteCDRW(IntPtr cdFeatures);
        [DllImport(Lib)] internal static extern bool CDFeatures_canWritePacket(IntPtr cdFeatures);
        [DllImport(Lib)] internal static extern bool CDFeatures_canWriteRawDao(IntPtr cdFeatures);
        [DllImport(Lib)] internal static extern bool CDFeatures_canWriteRawDaoWithPQ(IntPtr cdFeatures);
        [DllImport(Lib)] internal static extern bool CDFeatures_canWriteRawDaoWithPW(IntPtr cdFeatures);
        [DllImport(Lib)] internal static extern bool CDFeatures_canWriteRawDaoWithRawPW(IntPtr cdFeatures);
        [DllImport(Lib)] internal static extern bool CDFeatures_canWriteSao(IntPtr cdFeatures);
        [DllImport(Lib)] internal static extern bool CDFeatures_canWriteTao(IntPtr cdFeatures);

        #endregion

        #region DVDFeatures

        /// <summary>
        /// DVD capability queries read from the handle returned by Device_dvdFeatures, each
        /// returning a four-byte BOOL.
        /// </summary>
        [DllImport(Lib)] internal static extern bool DVDFeatures_canReadDVDMinusR(IntPtr dvdFeatures);
        [DllImport(Lib)] internal static extern bool DVDFeatures_canReadDVDMinusRDL(IntPtr dvdFeatures);
        [DllImport(Lib)] internal static extern bool DVDFeatures_canReadDVDMinusRW(IntPtr dvdFeatures);
        [DllImport(Lib)] internal static extern bool DVDFeatures_canReadDVDPlusR(IntPtr dvdFeatures);
        [DllImport(Lib)] internal static extern bool DVDFeatures_canReadDVDPlusRDL(IntPtr dvdFeatures);
        [DllImport(Lib)] internal static extern bool DVDFeatures_canReadDVDPlusRW(IntPtr dvdFeatures);
        [DllImport(Lib)] internal static extern bool DVDFeatures_canReadDVDRam(IntPtr dvdFeatures);
        [DllImport(Lib)] internal static extern bool DVDFeatures_canReadDVDRom(IntPtr dvdFeatures);
        [DllImport(Lib)] internal static extern bool DVDFeatures_canWriteDVDMinusR(IntPtr dvdFeatures);
        [DllImport(Lib)] internal static extern bool DVDFeatures_canWriteDVDMinusRDL(IntPtr dvdFeatures);
        [DllImport(Lib)] internal static extern bool DVDFeatures_canWriteDVDMinusRW(IntPtr dvdFeatures);
        [DllImport(Lib)] internal static extern bool DVDFeatures_canWriteDVDPlusR(IntPtr dvdFeatures);
        [DllImport(Lib)] internal static extern bool DVDFeatures_canWriteDVDPlusRDL(IntPtr dvdFeatures);
        [DllImport(Lib)] internal static extern bool DVDFeatures_canWriteDVDPlusRW(IntPtr dvdFeatures);
        [DllImport(Lib)] internal static extern bool DVDFeatures_canWriteDVDRam(IntPtr dvdFeatures);

        #endregion

        #region BDFeatures

        /// <summary>
        /// The version accessors return BDVersionEnum handles, which are read with count and at.
        /// The canRead and canWrite queries return BOOL.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr BDFeatures_bdreReadVersions(IntPtr bdFeatures);
        [DllImport(Lib)] internal static extern IntPtr BDFeatures_bdreWriteVersions(IntPtr bdFeatures);
        [DllImport(Lib)] internal static extern IntPtr BDFeatures_bdromReadVersions(IntPtr bdFeatures);
        [DllImport(Lib)] internal static extern IntPtr BDFeatures_bdrReadVersions(IntPtr bdFeatures);
        [DllImport(Lib)] internal static extern IntPtr BDFeatures_bdrWriteVersions(IntPtr bdFeatures);
        [DllImport(Lib)] internal static extern bool BDFeatures_canReadBDR(IntPtr bdFeatures);
        [DllImport(Lib)] internal static extern bool BDFeatures_canReadBDRE(IntPtr bdFeatures);
        [DllImport(Lib)] internal static extern bool BDFeatures_canReadBDRom(IntPtr bdFeatures);
        [DllImport(Lib)] internal static extern bool BDFeatures_canWriteBDR(IntPtr bdFeatures);
        [DllImport(Lib)] internal static extern bool BDFeatures_canWriteBDRE(IntPtr bdFeatures);

        #endregion

        #region BDVersionEnum

        /// <summary>
        /// Each item from at is a BDVersion handle. No release function is declared for either
        /// type.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr BDVersionEnum_at(IntPtr bdVersionEnum, int index);
        [DllImport(Lib)] internal static extern int BDVersionEnum_count(IntPtr bdVersionEnum);

        #endregion

        #region BDVersion

        /// <summary>
        /// mediaClass and mediaVersion come back as plain int with no enum attached.
        /// </summary>
        [DllImport(Lib)] internal static extern int BDVersion_mediaClass(IntPtr bdVersion);
        [DllImport(Lib)] internal static extern int BDVersion_mediaVersion(IntPtr bdVersion);

        #endregion

        #region DiscInfo

        /// <summary>
        /// DiscInfo handles come from Device_readDiscInfo and are freed with DiscInfo_release.
        /// </summary>
        [DllImport(Lib)] internal static extern DiscStatus DiscInfo_discStatus(IntPtr discInfo);
        [DllImport(Lib)] internal static extern int DiscInfo_firstTrack(IntPtr discInfo);
        [DllImport(Lib)] internal static extern bool DiscInfo_isErasable(IntPtr discInfo);
        [DllImport(Lib)] internal static extern int DiscInfo_lastTrack(IntPtr discInfo);
        [DllImport(Lib)] internal static extern int DiscInfo_sessions(IntPtr discInfo);
        [DllImport(Lib)] internal static extern SessionState DiscInfo_sessionState(IntPtr discInfo);
        [DllImport(Lib)] internal static extern void DiscInfo_release(IntPtr discInfo);

        #endregion

        #region TrackInfoEx

        /// <summary>
        /// Addresses are signed int and sizes are uint. isNWAValid and isLRAValid are flags read
        /// next to the address getters.
        /// </summary>
        [DllImport(Lib)] internal static extern int TrackInfoEx_address(IntPtr trackInfoEx);
        [DllImport(Lib)] internal static extern uint TrackInfoEx_freeBlocks(IntPtr trackInfoEx);
        [DllImport(Lib)] internal static extern bool TrackInfoEx_isAudio(IntPtr trackInfoEx);
        [DllImport(Lib)] internal static extern bool TrackInfoEx_isBlank(IntPtr trackInfoEx);
        [DllImport(Lib)] internal static extern bool TrackInfoEx_isData(IntPtr trackInfoEx);
        [DllImport(Lib)] internal static extern bool TrackInfoEx_isFixedPacket(IntPtr trackInfoEx);
        [DllImport(Lib)] internal static extern bool TrackInfoEx_isLRAValid(IntPtr trackInfoEx);
        [DllImport(Lib)] internal static extern bool TrackInfoEx_isNWAValid(IntPtr trackInfoEx);
        [DllImport(Lib)] internal static extern bool TrackInfoEx_isPacket(IntPtr trackInfoEx);
        [DllImport(Lib)] internal static extern bool TrackInfoEx_isReserved(IntPtr trackInfoEx);
        [DllImport(Lib)] internal static extern int TrackInfoEx_lastLayerJumpAddress(IntPtr trackInfoEx);
        [DllImport(Lib)] internal static extern int TrackInfoEx_lastRecordedAddress(IntPtr trackInfoEx);
        [DllImport(Lib)] internal static extern LayerJumpRecordingStatus TrackInfoEx_layerJumpRecordingStatus(IntPtr trackInfoEx);
        [DllImport(Lib)] internal static extern int TrackInfoEx_nextLayerJumpAddress(IntPtr trackInfoEx);
        [DllImport(Lib)] internal static extern int TrackInfoEx_nextWritableAddress(IntPtr trackInfoEx);
        [DllImport(Lib)] internal static extern uint TrackInfoEx_packetSize(IntPtr trackInfoEx);
        [DllImport(Lib)] internal static extern uint TrackInfoEx_recordedSize(IntPtr trackInfoEx);
        [DllImport(Lib)] internal static extern int TrackInfoEx_sessionNumber(IntPtr trackInfoEx);
        /// <summary>
        /// The track mode is returned as a raw byte.
        /// </summary>
        [DllImport(Lib)] internal static extern byte TrackInfoEx_trackMode(IntPtr trackInfoEx);
        [DllImport(Lib)] internal static extern int TrackInfoEx_trackNumber(IntPtr trackInfoEx);
        [DllImport(Lib)] internal static extern uint TrackInfoEx_trackSize(IntPtr trackInfoEx);
        /// <summary>
        /// Frees a handle from Device_readTrackInfoEx.
        /// </summary>
        [DllImport(Lib)] internal static extern void TrackInfoEx_release(IntPtr trackInfoEx);

        #endregion

        #region Toc

        /// <summary>
        /// Toc_tracks returns a TrackInfoList, which has no release function. Only the Toc handle
        /// is freed, with Toc_release.
        /// </summary>
        [DllImport(Lib)] internal static extern int Toc_firstTrack(IntPtr toc);
        [DllImport(Lib)] internal static extern int Toc_lastTrack(IntPtr toc);
        [DllImport(Lib)] internal static extern IntPtr Toc_tracks(IntPtr toc);
        [DllImport(Lib)] internal static extern void Toc_release(IntPtr toc);

        #endregion

        #region TrackInfoList

        [DllImport(Lib)] internal static extern IntPtr TrackInfoList_at(IntPtr trackInfoList, int index);
        [DllImport(Lib)] internal static extern int TrackInfoList_count(IntPtr trackInfoList);

        #endregion

        #region TrackInfo

        /// <summary>
        /// Here the address is uint, while TrackInfoEx_address returns a signed int. ctl is a raw
        /// byte.
        /// </summary>
        [DllImport(Lib)] internal static extern uint TrackInfo_address(IntPtr trackInfo);
        [DllImport(Lib)] internal static extern byte TrackInfo_ctl(IntPtr trackInfo);
        [DllImport(Lib)] internal static extern bool TrackInfo_isAudio(IntPtr trackInfo);
        [DllImport(Lib)] internal static extern bool TrackInfo_isData(IntPtr trackInfo);
        [DllImport(Lib)] internal static extern bool TrackInfo_isFixedPacket(IntPtr trackInfo);
        [DllImport(Lib)] internal static extern bool TrackInfo_isPacketMode(IntPtr trackInfo);
        [DllImport(Lib)] internal static extern int TrackInfo_sessionNumber(IntPtr trackInfo);
        [DllImport(Lib)] internal static extern int TrackInfo_trackNumber(IntPtr trackInfo);

        #endregion

        #region RawToc

        /// <summary>
        /// The raw TOC is organised by session range. Its tracks come through RawTocTrackList count
        /// and at.
        /// </summary>
        [DllImport(Lib)] internal static extern int RawToc_firstSession(IntPtr rawToc);
        [DllImport(Lib)] internal static extern int RawToc_lastSession(IntPtr rawToc);
        [DllImport(Lib)] internal static extern IntPtr RawToc_tracks(IntPtr rawToc);
        [DllImport(Lib)] internal static extern void RawToc_release(IntPtr rawToc);

        #endregion

        #region RawTocTrackList

        [DllImport(Lib)] internal static extern IntPtr RawTocTrackList_at(IntPtr rawTocTrackList, int index);
        [DllImport(Lib)] internal static extern int RawTocTrackList_count(IntPtr rawTocTrackList);

        #endregion

        #region RawTocTrack

        /// <summary>
        /// A RawTocTrack can also be created on its own and filled through the setters before being
        /// passed to CDSession_setRawPoint. Every field is a byte, so each holds 0 to 255.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr CreateRawTocTrack();
        [DllImport(Lib)] internal static extern byte RawTocTrack_adr(IntPtr rawTocTrack);
        [DllImport(Lib)] internal static extern void RawTocTrack_setAdr(IntPtr rawTocTrack, byte value);
        [DllImport(Lib)] internal static extern byte RawTocTrack_control(IntPtr rawTocTrack);
        [DllImport(Lib)] internal static extern void RawTocTrack_setControl(IntPtr rawTocTrack, byte value);
        [DllImport(Lib)] internal static extern byte RawTocTrack_frame(IntPtr rawTocTrack);
        [DllImport(Lib)] internal static extern void RawTocTrack_setFrame(IntPtr rawTocTrack, byte value);
        [DllImport(Lib)] internal static extern byte RawTocTrack_min(IntPtr rawTocTrack);
        [DllImport(Lib)] internal static extern void RawTocTrack_setMin(IntPtr rawTocTrack, byte value);
        [DllImport(Lib)] internal static extern byte RawTocTrack_pFrame(IntPtr rawTocTrack);
        [DllImport(Lib)] internal static extern void RawTocTrack_setPFrame(IntPtr rawTocTrack, byte value);
        [DllImport(Lib)] internal static extern byte RawTocTrack_pMin(IntPtr rawTocTrack);
        [DllImport(Lib)] internal static extern void RawTocTrack_setPMin(IntPtr rawTocTrack, byte value);
        [DllImport(Lib)] internal static extern byte RawTocTrack_point(IntPtr rawTocTrack);
        [DllImport(Lib)] internal static extern void RawTocTrack_setPoint(IntPtr rawTocTrack, byte value);
        [DllImport(Lib)] internal static extern byte RawTocTrack_pSec(IntPtr rawTocTrack);
        [DllImport(Lib)] internal static extern void RawTocTrack_setPSec(IntPtr rawTocTrack, byte value);
        [DllImport(Lib)] internal static extern byte RawTocTrack_sec(IntPtr rawTocTrack);
        [DllImport(Lib)] internal static extern void RawTocTrack_setSec(IntPtr rawTocTrack, byte value);
        [DllImport(Lib)] internal static extern byte RawTocTrack_sessionNumber(IntPtr rawTocTrack);
        [DllImport(Lib)] internal static extern void RawTocTrack_setSessionNumber(IntPtr rawTocTrack, byte value);
        [DllImport(Lib)] internal static extern byte RawTocTrack_tno(IntPtr rawTocTrack);
        [DllImport(Lib)] internal static extern void RawTocTrack_setTno(IntPtr rawTocTrack, byte value);
        /// <summary>
        /// Frees a track from CreateRawTocTrack.
        /// </summary>
        [DllImport(Lib)] internal static extern void RawTocTrack_release(IntPtr rawTocTrack);

        #endregion

        #region SessionInfo

        /// <summary>
        /// All session numbers and the last session start address are int. Freed with
        /// SessionInfo_release.
        /// </summary>
        [DllImport(Lib)] internal static extern int SessionInfo_firstSession(IntPtr sessionInfo);
        [DllImport(Lib)] internal static extern int SessionInfo_firstTrackInLastSession(IntPtr sessionInfo);
        [DllImport(Lib)] internal static extern int SessionInfo_lastSession(IntPtr sessionInfo);
        [DllImport(Lib)] internal static extern int SessionInfo_lastSessionStartAddress(IntPtr sessionInfo);
        [DllImport(Lib)] internal static extern void SessionInfo_release(IntPtr sessionInfo);

        #endregion

        #region QSubChannel

        /// <summary>
        /// The absolute and relative addresses are int. isrc and mcn are UTF-16 strings copied by
        /// the helpers.
        /// </summary>
        [DllImport(Lib)] internal static extern int QSubChannel_absoluteAddress(IntPtr qSubChannel);
        [DllImport(Lib)] internal static extern byte QSubChannel_control(IntPtr qSubChannel);
        [DllImport(Lib)] internal static extern QSubChannelFormat QSubChannel_format(IntPtr qSubChannel);
        [DllImport(Lib)] internal static extern int QSubChannel_indexNumber(IntPtr qSubChannel);
        [DllImport(Lib)] internal static extern IntPtr QSubChannel_isrc(IntPtr qSubChannel);
        internal static string QSubChannel_isrcString(IntPtr qSubChannel) { return Marshal.PtrToStringUni(QSubChannel_isrc(qSubChannel)); }
        [DllImport(Lib)] internal static extern IntPtr QSubChannel_mcn(IntPtr qSubChannel);
        internal static string QSubChannel_mcnString(IntPtr qSubChannel) { return Marshal.PtrToStringUni(QSubChannel_mcn(qSubChannel)); }
        [DllImport(Lib)] internal static extern int QSubChannel_relativeAddress(IntPtr qSubChannel);
        [DllImport(Lib)] internal static extern int QSubChannel_trackNumber(IntPtr qSubChannel);
        [DllImport(Lib)] internal static extern void QSubChannel_release(IntPtr qSubChannel);

        #endregion

        #region MediaInfo

        /// <summary>
        /// bdInfo and dvdInfo return sub-handles with no release function. Only the MediaInfo
        /// handle itself is freed.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr MediaInfo_bdInfo(IntPtr mediaInfo);
        [DllImport(Lib)] internal static extern IntPtr MediaInfo_dvdInfo(IntPtr mediaInfo);
        [DllImport(Lib)] internal static extern bool MediaInfo_isDVDCprm(IntPtr mediaInfo);
        [DllImport(Lib)] internal static extern bool MediaInfo_isDVDCssCppm(IntPtr mediaInfo);
        [DllImport(Lib)] internal static extern void MediaInfo_release(IntPtr mediaInfo);

        #endregion

        #region DVDMediaInfo

        /// <summary>
        /// A DVD media info handle branches into minus and plus sub-handles, which are read by the
        /// two groups below.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr DVDMediaInfo_minusInfo(IntPtr dvdMediaInfo);
        [DllImport(Lib)] internal static extern IntPtr DVDMediaInfo_plusInfo(IntPtr dvdMediaInfo);

        #endregion

        #region DVDPlusMediaInfo

        /// <summary>
        /// The manufacturer and media type IDs are UTF-16 strings. The product revision is an int.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr DVDPlusMediaInfo_manufacturerID(IntPtr dvdPlusMediaInfo);
        internal static string DVDPlusMediaInfo_manufacturerIDString(IntPtr dvdPlusMediaInfo) { return Marshal.PtrToStringUni(DVDPlusMediaInfo_manufacturerID(dvdPlusMediaInfo)); }
        [DllImport(Lib)] internal static extern IntPtr DVDPlusMediaInfo_mediaTypeID(IntPtr dvdPlusMediaInfo);
        internal static string DVDPlusMediaInfo_mediaTypeIDString(IntPtr dvdPlusMediaInfo) { return Marshal.PtrToStringUni(DVDPlusMediaInfo_mediaTypeID(dvdPlusMediaInfo)); }
        [DllImport(Lib)] internal static extern int DVDPlusMediaInfo_productRevision(IntPtr dvdPlusMediaInfo);

        #endregion

        #region DVDMinusMediaInfo

        [DllImport(Lib)] internal static extern IntPtr DVDMinusMediaInfo_manufacturerID1(IntPtr dvdMinusMediaInfo);
        internal static string DVDMinusMediaInfo_manufacturerID1String(IntPtr dvdMinusMediaInfo) { return Marshal.PtrToStringUni(DVDMinusMediaInfo_manufacturerID1(dvdMinusMediaInfo)); }
        [DllImport(Lib)] internal static extern IntPtr DVDMinusMediaInfo_manufacturerID2(IntPtr dvdMinusMediaInfo);
        internal static string DVDMinusMediaInfo_manufacturerID2String(IntPtr dvdMinusMediaInfo) { return Marshal.PtrToStringUni(DVDMinusMediaInfo_manufacturerID2(dvdMinusMediaInfo)); }
        /// <summary>
        /// Fills a BufferDataContainerC instead of returning a string pointer, so the result is a
        /// pointer-and-length pair.
        /// </summary>
        [DllImport(Lib)] internal static extern void DVDMinusMediaInfo_manufacturerID3(IntPtr dvdMinusMediaInfo, BufferDataContainerC buffer);

        #endregion

        #region BDMediaInfo

        /// <summary>
        /// Same shape as the DVD plus info: two string IDs and an int revision.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr BDMediaInfo_manufacturerID(IntPtr bdMediaInfo);
        internal static string BDMediaInfo_manufacturerIDString(IntPtr bdMediaInfo) { return Marshal.PtrToStringUni(BDMediaInfo_manufacturerID(bdMediaInfo)); }
        [DllImport(Lib)] internal static extern IntPtr BDMediaInfo_mediaTypeID(IntPtr bdMediaInfo);
        internal static string BDMediaInfo_mediaTypeIDString(IntPtr bdMediaInfo) { return Marshal.PtrToStringUni(BDMediaInfo_mediaTypeID(bdMediaInfo)); }
        [DllImport(Lib)] internal static extern int BDMediaInfo_productRevision(IntPtr bdMediaInfo);

        #endregion

        #region SpeedEnum

        /// <summary>
        /// Items from SpeedEnum_at are SpeedDescriptor handles. Only the enumerator is released.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr SpeedEnum_at(IntPtr speedEnum, int index);
        [DllImport(Lib)] internal static extern int SpeedEnum_count(IntPtr speedEnum);
        [DllImport(Lib)] internal static extern void SpeedEnum_release(IntPtr speedEnum);

        #endregion

        #region SpeedDescriptor

        [DllImport(Lib)] internal static extern RotationControlType SpeedDescriptor_rotationControl(IntPtr speedDescriptor);
        /// <summary>
        /// A speed multiple can be formed as transferRateKB / transferRate1xKB. For example, 4000 /
        /// 1000.0 gives 4.
        /// </summary>
        [DllImport(Lib)] internal static extern double SpeedDescriptor_transferRate1xKB(IntPtr speedDescriptor);
        [DllImport(Lib)] internal static extern int SpeedDescriptor_transferRateKB(IntPtr speedDescriptor);

        #endregion

        #region ScsiInterface

        [DllImport(Lib)] internal static extern IntPtr ScsiInterface_error(IntPtr scsiInterface);
        /// <summary>
        /// Fills the container with the sense data pointer and its length in bytes.
        /// </summary>
        [DllImport(Lib)] internal static extern bool ScsiInterface_getSense(IntPtr scsiInterface, BufferDataContainerC sense);
        /// <summary>
        /// The byte arrays are blittable and pinned. cdb is only read, while [In, Out] lets data
        /// written into buffer appear in the managed array. Native code sees only the pointer, so
        /// bufferSize must be no larger than buffer.Length.
        /// </summary>
        [DllImport(Lib)] internal static extern bool ScsiInterface_sendCommand(IntPtr scsiInterface, [In] byte[] cdb, ScsiCommandLength cdbLength, ScsiCommandDirection direction, [In, Out] byte[] buffer, uint bufferSize, ScsiCommandTimeout timeout);
        /// <summary>
        /// Frees the handle from Device_createScsiInterface.
        /// </summary>
        [DllImport(Lib)] internal static extern void ScsiInterface_release(IntPtr scsiInterface);

        #endregion

        #region TrackBuffer

        /// <summary>
        /// Capacity is maxBlocks × blockSize bytes, for example 64 × 2048 = 131072.
        /// TrackBuffer_blocks reports the blocks currently held, and TrackBuffer_buffer returns the
        /// raw data pointer.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr CreateTrackBuffer(int blockSize, uint maxBlocks);
        [DllImport(Lib)] internal static extern int TrackBuffer_blocks(IntPtr trackBuffer);
        [DllImport(Lib)] internal static extern int TrackBuffer_blockSize(IntPtr trackBuffer);
        [DllImport(Lib)] internal static extern IntPtr TrackBuffer_buffer(IntPtr trackBuffer);
        [DllImport(Lib)] internal static extern int TrackBuffer_maxBlocks(IntPtr trackBuffer);
        [DllImport(Lib)] internal static extern void TrackBuffer_release(IntPtr trackBuffer);

        #endregion

        #region CDSector

        [DllImport(Lib)] internal static extern IntPtr CreateCDSector();
        /// <summary>
        /// Writes one encoded block to output. audioInput and length give the source data, and
        /// scramble is a four-byte BOOL.
        /// </summary>
        [DllImport(Lib)] internal static extern bool CDSector_encodeRawCDBlock(IntPtr cdSector, TrackType trackType, int lba, bool scramble, IntPtr output, IntPtr audioInput, uint length);
        /// <summary>
        /// Detects the type of the block at data, which is blockSize bytes long.
        /// </summary>
        [DllImport(Lib)] internal static extern TrackType CDSector_getTrackType(IntPtr cdSector, IntPtr data, int blockSize);
        [DllImport(Lib)] internal static extern void CDSector_release(IntPtr cdSector);

        #endregion

        #region CDText

        [DllImport(Lib)] internal static extern IntPtr CreateCDText();
        /// <summary>
        /// The code page and language are enums passed as their underlying integers.
        /// </summary>
        [DllImport(Lib)] internal static extern CDTextCodePage CDText_codePage(IntPtr cdText);
        [DllImport(Lib)] internal static extern void CDText_setCodePage(IntPtr cdText, CDTextCodePage codePage);
        [DllImport(Lib)] internal static extern int CDText_count(IntPtr cdText);
        [DllImport(Lib)] internal static extern bool CDText_getRawData(IntPtr cdText, BufferDataContainerC buffer);
        /// <summary>
        /// An item is addressed by CDTextType and index.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr CDText_item(IntPtr cdText, CDTextType type, int index);
        internal static string CDText_itemString(IntPtr cdText, CDTextType type, int index) { return Marshal.PtrToStringUni(CDText_item(cdText, type, index)); }
        [DllImport(Lib)] internal static extern void CDText_setItem(IntPtr cdText, CDTextType type, int index, [MarshalAs(UnmanagedType.LPWStr)] string text);
        [DllImport(Lib)] internal static extern CDTextLanguage CDText_language(IntPtr cdText);
        [DllImport(Lib)] internal static extern void CDText_setLanguage(IntPtr cdText, CDTextLanguage language);
        /// <summary>
        /// size is ushort, so at most 65535 bytes of raw data can be set in one call.
        /// </summary>
        [DllImport(Lib)] internal static extern void CDText_setRawData(IntPtr cdText, IntPtr data, ushort size);
        [DllImport(Lib)] internal static extern void CDText_release(IntPtr cdText);

        #endregion

        #region CDSession

        /// <summary>
        /// A session holds a CDTrackList through CDSession_tracks, a link to a following session,
        /// and raw points keyed by RawPoint.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr CreateCDSession();
        [DllImport(Lib)] internal static extern IntPtr CDSession_mcn(IntPtr cdSession);
        internal static string CDSession_mcnString(IntPtr cdSession) { return Marshal.PtrToStringUni(CDSession_mcn(cdSession)); }
        [DllImport(Lib)] internal static extern void CDSession_setMcn(IntPtr cdSession, [MarshalAs(UnmanagedType.LPWStr)] string mcn);
        [DllImport(Lib)] internal static extern IntPtr CDSession_nextSession(IntPtr cdSession);
        [DllImport(Lib)] internal static extern void CDSession_setNextSession(IntPtr cdSession, IntPtr nextSession);
        [DllImport(Lib)] internal static extern IntPtr CDSession_rawPoint(IntPtr cdSession, RawPoint rawPoint);
        /// <summary>
        /// rawTocTrack is a RawTocTrack handle, for example one from CreateRawTocTrack.
        /// </summary>
        [DllImport(Lib)] internal static extern void CDSession_setRawPoint(IntPtr cdSession, RawPoint rawPoint, IntPtr rawTocTrack);
        [DllImport(Lib)] internal static extern IntPtr CDSession_tracks(IntPtr cdSession);
        [DllImport(Lib)] internal static extern SessionType CDSession_type(IntPtr cdSession);
        [DllImport(Lib)] internal static extern void CDSession_setType(IntPtr cdSession, SessionType type);
        [DllImport(Lib)] internal static extern void CDSession_release(IntPtr cdSession);

        #endregion

        #region CDTrackList

        /// <summary>
        /// CDTrackList add, at, clear and count manage CDTrack handles inside a session. The list
        /// itself has no release function.
        /// </summary>
        [DllImport(Lib)] internal static extern void CDTrackList_add(IntPtr cdTrackList, IntPtr track);
        [DllImport(Lib)] internal static extern IntPtr CDTrackList_at(IntPtr cdTrackList, int index);
        [DllImport(Lib)] internal static extern void CDTrackList_clear(IntPtr cdTrackList);
        [DllImport(Lib)] internal static extern int CDTrackList_count(IntPtr cdTrackList);

        #endregion

        #region CDTrack

        /// <summary>
        /// Track boundaries are signed int: pregapStart, start, end and postgapEnd. The indexes and
        /// modes accessors return the CDIndexList and CDModeList handles below.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr CreateCDTrack();
        [DllImport(Lib)] internal static extern int CDTrack_end(IntPtr cdTrack);
        [DllImport(Lib)] internal static extern void CDTrack_setEnd(IntPtr cdTrack, int end);
        [DllImport(Lib)] internal static extern IntPtr CDTrack_indexes(IntPtr cdTrack);
        [DllImport(Lib)] internal static extern IntPtr CDTrack_isrc(IntPtr cdTrack);
        internal static string CDTrack_isrcString(IntPtr cdTrack) { return Marshal.PtrToStringUni(CDTrack_isrc(cdTrack)); }
        [DllImport(Lib)] internal static extern void CDTrack_setIsrc(IntPtr cdTrack, [MarshalAs(UnmanagedType.LPWStr)] string isrc);
        [DllImport(Lib)] internal static extern IntPtr CDTrack_modes(IntPtr cdTrack);
        [DllImport(Lib)] internal static extern int CDTrack_postgapEnd(IntPtr cdTrack);
        [DllImport(Lib)] internal static extern void CDTrack_setPostgapEnd(IntPtr cdTrack, int postgapEnd);
        [DllImport(Lib)] internal static extern int CDTrack_pregapStart(IntPtr cdTrack);
        [DllImport(Lib)] internal static extern void CDTrack_setPregapStart(IntPtr cdTrack, int pregapStart);
        [DllImport(Lib)] internal static extern int CDTrack_start(IntPtr cdTrack);
        [DllImport(Lib)] internal static extern void CDTrack_setStart(IntPtr cdTrack, int start);
        [DllImport(Lib)] internal static extern TrackType CDTrack_type(IntPtr cdTrack);
        [DllImport(Lib)] internal static extern void CDTrack_setType(IntPtr cdTrack, TrackType type);
        [DllImport(Lib)] internal static extern void CDTrack_release(IntPtr cdTrack);

        #endregion

        #region CDIndexList

        /// <summary>
        /// CDIndexList stores plain int values, not handles, so at returns the value directly.
        /// </summary>
        [DllImport(Lib)] internal static extern void CDIndexList_add(IntPtr cdIndexList, int index);
        [DllImport(Lib)] internal static extern int CDIndexList_at(IntPtr cdIndexList, int index);
        [DllImport(Lib)] internal static extern void CDIndexList_clear(IntPtr cdIndexList);
        [DllImport(Lib)] internal static extern int CDIndexList_count(IntPtr cdIndexList);

        #endregion

        #region CDModeList

        /// <summary>
        /// CDModeList holds CDMode handles, each made with CreateCDMode.
        /// </summary>
        [DllImport(Lib)] internal static extern void CDModeList_add(IntPtr cdModeList, IntPtr cdMode);
        [DllImport(Lib)] internal static extern IntPtr CDModeList_at(IntPtr cdModeList, int index);
        [DllImport(Lib)] internal static extern void CDModeList_clear(IntPtr cdModeList);
        [DllImport(Lib)] internal static extern int CDModeList_count(IntPtr cdModeList);

        #endregion

        #region CDMode

        [DllImport(Lib)] internal static extern IntPtr CreateCDMode();
        /// <summary>
        /// Each mode pairs an int position with a TrackType.
        /// </summary>
        [DllImport(Lib)] internal static extern int CDMode_pos(IntPtr cdMode);
        [DllImport(Lib)] internal static extern void CDMode_setPos(IntPtr cdMode, int position);
        [DllImport(Lib)] internal static extern TrackType CDMode_type(IntPtr cdMode);
        [DllImport(Lib)] internal static extern void CDMode_setType(IntPtr cdMode, TrackType type);
        [DllImport(Lib)] internal static extern void CDMode_release(IntPtr cdMode);

        #endregion

        #region AudioCD

        /// <summary>
        /// An audio CD is assembled from a device, a CDSession (set directly or built with
        /// createCDSession), an input list from audioInputs, and an optional CDText before
        /// writeToCD runs.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr CreateAudioCD();
        [DllImport(Lib)] internal static extern AudioDecodingMethod AudioCD_audioDecodingMethod(IntPtr audioCD);
        [DllImport(Lib)] internal static extern void AudioCD_setAudioDecodingMethod(IntPtr audioCD, AudioDecodingMethod value);
        [DllImport(Lib)] internal static extern IntPtr AudioCD_audioInputs(IntPtr audioCD);
        /// <summary>
        /// The callback class is copied only for this call. Its delegates must be kept alive until
        /// the write or read has finished.
        /// </summary>
        [DllImport(Lib)] internal static extern void AudioCD_setCallback(IntPtr audioCD, AudioCDCallback callback);
        [DllImport(Lib)] internal static extern void AudioCD_setCDSession(IntPtr audioCD, IntPtr session);
        [DllImport(Lib)] internal static extern void AudioCD_setCDText(IntPtr audioCD, IntPtr cdText);
        [DllImport(Lib)] internal static extern bool AudioCD_closeDisc(IntPtr audioCD);
        [DllImport(Lib)] internal static extern void AudioCD_setCloseDisc(IntPtr audioCD, bool value);
        [DllImport(Lib)] internal static extern IntPtr AudioCD_createCDSession(IntPtr audioCD);
        [DllImport(Lib)] internal static extern void AudioCD_setDevice(IntPtr audioCD, IntPtr device);
        [DllImport(Lib)] internal static extern IntPtr AudioCD_error(IntPtr audioCD);
        /// <summary>
        /// Returns an AudioInput handle, which can be compared with AudioInputList_indexOf.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr AudioCD_errorInput(IntPtr audioCD);
        [DllImport(Lib)] internal static extern int AudioCD_inputLength(IntPtr audioCD, IntPtr audioInput);
        /// <summary>
        /// Reads either a block range or a whole track into an AudioOutput handle.
        /// </summary>
        [DllImport(Lib)] internal static extern bool AudioCD_readBlocksFromCD(IntPtr audioCD, int startLba, int blocks, IntPtr output);
        [DllImport(Lib)] internal static extern bool AudioCD_readTrackFromCD(IntPtr audioCD, int trackNumber, IntPtr output);
        [DllImport(Lib)] internal static extern int AudioCD_sessionLength(IntPtr audioCD);
        [DllImport(Lib)] internal static extern bool AudioCD_simulateBurn(IntPtr audioCD);
        [DllImport(Lib)] internal static extern void AudioCD_setSimulateBurn(IntPtr audioCD, bool value);
        [DllImport(Lib)] internal static extern WriteMethod AudioCD_writeMethod(IntPtr audioCD);
        [DllImport(Lib)] internal static extern void AudioCD_setWriteMethod(IntPtr audioCD, WriteMethod value);
        [DllImport(Lib)] internal static extern bool AudioCD_writeToCD(IntPtr audioCD);
        [DllImport(Lib)] internal static extern void AudioCD_release(IntPtr audioCD);

        #endregion

        #region AudioInputList

        /// <summary>
        /// Adds and looks up AudioInput handles. indexOf returns an int position.
        /// </summary>
        [DllImport(Lib)] internal static extern void AudioInputList_add(IntPtr audioInputList, IntPtr audioInput);
        [DllImport(Lib)] internal static extern void AudioInputList_clear(IntPtr audioInputList);
        [DllImport(Lib)] internal static extern int AudioInputList_indexOf(IntPtr audioInputList, IntPtr audioInput);

        #endregion

        #region AudioInput

        /// <summary>
        /// An input gets its data from a file path or from a StreamCallback, together with a
        /// storage type, a PCM format and start and end frames.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr CreateAudioInput();
        [DllImport(Lib)] internal static extern void AudioInput_setEndFrame(IntPtr audioInput, int endFrame);
        [DllImport(Lib)] internal static extern void AudioInput_setFilePath(IntPtr audioInput, [MarshalAs(UnmanagedType.LPWStr)] string filePath);
        [DllImport(Lib)] internal static extern void AudioInput_setForceMinTrackLength(IntPtr audioInput, bool forceMinTrackLength);
        [DllImport(Lib)] internal static extern void AudioInput_setFormat(IntPtr audioInput, PCMAudioFormat audioFormat);
        [DllImport(Lib)] internal static extern void AudioInput_setFullLength(IntPtr audioInput, int fullLength);
        [DllImport(Lib)] internal static extern void AudioInput_setStartFrame(IntPtr audioInput, int startFrame);
        [DllImport(Lib)] internal static extern void AudioInput_setStorageType(IntPtr audioInput, AudioStorageType storage);
        /// <summary>
        /// reserved is an extra IntPtr argument alongside the stream callbacks. The callbacks must
        /// outlive the input's use of them.
        /// </summary>
        [DllImport(Lib)] internal static extern void AudioInput_setStream(IntPtr audioInput, StreamCallback streamCallback, IntPtr reserved);
        [DllImport(Lib)] internal static extern void AudioInput_release(IntPtr audioInput);

        #endregion

        #region AudioOutput

        /// <summary>
        /// An output is set up with a file path or a StreamCallback plus a storage type, mirroring
        /// the input.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr CreateAudioOutput();
        [DllImport(Lib)] internal static extern void AudioOutput_setFilePath(IntPtr audioOutput, [MarshalAs(UnmanagedType.LPWStr)] string filePath);
        [DllImport(Lib)] internal static extern void AudioOutput_setStorageType(IntPtr audioOutput, AudioStorageType storage);
        [DllImport(Lib)] internal static extern void AudioOutput_setStream(IntPtr audioOutput, StreamCallback streamCallback, IntPtr reserved);
        [DllImport(Lib)] internal static extern void AudioOutput_release(IntPtr audioOutput);

        #endregion

        #region DataDisc

        /// <summary>
        /// A data disc is set up with a device, an image layout and volume properties, and is then
        /// written to disc or to an image file.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr CreateDataDisc();
        [DllImport(Lib)] internal static extern bool DataDisc_bootable(IntPtr dataDisc);
        [DllImport(Lib)] internal static extern void DataDisc_setBootable(IntPtr dataDisc, bool value);
        [DllImport(Lib)] internal static extern IntPtr DataDisc_bootProps(IntPtr dataDisc);
        [DllImport(Lib)] internal static extern IntPtr DataDisc_cachePolicy(IntPtr dataDisc);
        /// <summary>
        /// The callback class is copied only for this call. Its delegates must be kept alive for
        /// the whole burn.
        /// </summary>
        [DllImport(Lib)] internal static extern void DataDisc_setCallback(IntPtr dataDisc, DataDiscCallback callback);
        [DllImport(Lib)] internal static extern bool DataDisc_cdromXA(IntPtr dataDisc);
        [DllImport(Lib)] internal static extern void DataDisc_setCDRomXA(IntPtr dataDisc, bool value);
        [DllImport(Lib)] internal static extern bool DataDisc_closeDisc(IntPtr dataDisc);
        [DllImport(Lib)] internal static extern void DataDisc_setCloseDisc(IntPtr dataDisc, bool value);
        [DllImport(Lib)] internal static extern bool DataDisc_closeSession(IntPtr dataDisc);
        [DllImport(Lib)] internal static extern void DataDisc_setCloseSession(IntPtr dataDisc, bool value);
        [DllImport(Lib)] internal static extern bool DataDisc_closeTrack(IntPtr dataDisc);
        [DllImport(Lib)] internal static extern void DataDisc_setCloseTrack(IntPtr dataDisc, bool value);
        [DllImport(Lib)] internal static extern IntPtr DataDisc_copyImageLayout(IntPtr dataDisc);
        /// <summary>
        /// DataOverwriteFlags crosses as its underlying integer.
        /// </summary>
        [DllImport(Lib)] internal static extern DataOverwriteFlags DataDisc_dataOverwrite(IntPtr dataDisc);
        [DllImport(Lib)] internal static extern void DataDisc_setDataOverwrite(IntPtr dataDisc, DataOverwriteFlags value);
        [DllImport(Lib)] internal static extern void DataDisc_setDevice(IntPtr dataDisc, IntPtr device);
        [DllImport(Lib)] internal static extern bool DataDisc_dvdVideo(IntPtr dataDisc);
        [DllImport(Lib)] internal static extern void DataDisc_setDVDVideo(IntPtr dataDisc, bool value);
        [DllImport(Lib)] internal static extern IntPtr DataDisc_error(IntPtr dataDisc);
        [DllImport(Lib)] internal static extern bool DataDisc_filenameTranslation(IntPtr dataDisc);
        [DllImport(Lib)] internal static extern void DataDisc_setFilenameTranslation(IntPtr dataDisc, bool value);
        [DllImport(Lib)] internal static extern int DataDisc_imageConstraints(IntPtr dataDisc);
        [DllImport(Lib)] internal static extern void DataDisc_setImageConstraints(IntPtr dataDisc, int value);
        /// <summary>
        /// layout is a DataFile tree root. sortByFilename is a four-byte BOOL.
        /// </summary>
        [DllImport(Lib)] internal static extern bool DataDisc_setImageLayout(IntPtr dataDisc, IntPtr layout, bool sortByFilename);
        [DllImport(Lib)] internal static extern bool DataDisc_setImageLayoutFromFolder(IntPtr dataDisc, [MarshalAs(UnmanagedType.LPWStr)] string folder, bool sortByFilename);
        /// <summary>
        /// The block count is int, while the byte size is long.
        /// </summary>
        [DllImport(Lib)] internal static extern int DataDisc_imageSizeInBlocks(IntPtr dataDisc);
        [DllImport(Lib)] internal static extern long DataDisc_imageSizeInBytes(IntPtr dataDisc);
        [DllImport(Lib)] internal static extern ImageType DataDisc_imageType(IntPtr dataDisc);
        [DllImport(Lib)] internal static extern void DataDisc_setImageType(IntPtr dataDisc, ImageType value);
        [DllImport(Lib)] internal static extern IntPtr DataDisc_isoVolumeProps(IntPtr dataDisc);
        [DllImport(Lib)] internal static extern IntPtr DataDisc_jolietVolumeProps(IntPtr dataDisc);
        [DllImport(Lib)] internal static extern int DataDisc_layoutLoadTrack(IntPtr dataDisc);
        [DllImport(Lib)] internal static extern void DataDisc_setLayoutLoadTrack(IntPtr dataDisc, int value);
        [DllImport(Lib)] internal static extern int DataDisc_loadedImageSizeInBlocks(IntPtr dataDisc);
        [DllImport(Lib)] internal static extern bool DataDisc_loadFromDisc(IntPtr dataDisc, int trackNumber);
        [DllImport(Lib)] internal static extern bool DataDisc_loadFromFile(IntPtr dataDisc, [MarshalAs(UnmanagedType.LPWStr)] string imageFilename);
        /// <summary>
        /// Merges another DataDisc handle in the given MergeDirection.
        /// </summary>
        [DllImport(Lib)] internal static extern bool DataDisc_merge(IntPtr dataDisc, IntPtr other, MergeDirection mergeDirection);
        [DllImport(Lib)] internal static extern int DataDisc_sessionStartAddress(IntPtr dataDisc);
        [DllImport(Lib)] internal static extern void DataDisc_setSessionStartAddress(IntPtr dataDisc, int value);
        [DllImport(Lib)] internal static extern bool DataDisc_simulateBurn(IntPtr dataDisc);
        [DllImport(Lib)] internal static extern void DataDisc_setSimulateBurn(IntPtr dataDisc, bool value);
        [DllImport(Lib)] internal static extern IntPtr DataDisc_udfVolumeProps(IntPtr dataDisc);
        /// <summary>
        /// Writes an existing image to disc. The file variant takes a UTF-16 path, and the Ex
        /// variant reads the image through StreamCallback delegates, which must stay alive for the
        /// call.
        /// </summary>
        [DllImport(Lib)] internal static extern bool DataDisc_writeImageToDisc(IntPtr dataDisc, [MarshalAs(UnmanagedType.LPWStr)] string imageFile, bool dismountVolume);
        [DllImport(Lib)] internal static extern bool DataDisc_writeImageToDiscEx(IntPtr dataDisc, StreamCallback streamCallback, IntPtr reserved, bool dismountVolume);
        [DllImport(Lib)] internal static extern WriteMethod DataDisc_writeMethod(IntPtr dataDisc);
        [DllImport(Lib)] internal static extern void DataDisc_setWriteMethod(IntPtr dataDisc, WriteMethod value);
        [DllImport(Lib)] internal static extern DataWriteStrategy DataDisc_writeStrategy(IntPtr dataDisc);
        [DllImport(Lib)] internal static extern void DataDisc_setWriteStrategy(IntPtr dataDisc, DataWriteStrategy value);
        [DllImport(Lib)] internal static extern bool DataDisc_writeToDisc(IntPtr dataDisc, bool dismountVolume);
        /// <summary>
        /// Writes the layout to an image file at the given UTF-16 path instead of to a disc.
        /// </summary>
        [DllImport(Lib)] internal static extern bool DataDisc_writeToImageFile(IntPtr dataDisc, [MarshalAs(UnmanagedType.LPWStr)] string imageFilename);
        [DllImport(Lib)] internal static extern void DataDisc_release(IntPtr dataDisc);

        #endregion

        #region IsoVolumeProps

        /// <summary>
        /// ISO volume text fields use the same getter-helper-setter pattern: raw pointer, copying
        /// string helper, and LPWStr setter.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr IsoVolumeProps_abstractFile(IntPtr isoVolumeProps);
        internal static string IsoVolumeProps_abstractFileString(IntPtr isoVolumeProps) { return Marshal.PtrToStringUni(IsoVolumeProps_abstractFile(isoVolumeProps)); }
        [DllImport(Lib)] internal static extern void IsoVolumeProps_setAbstractFile(IntPtr isoVolumeProps, [MarshalAs(UnmanagedType.LPWStr)] string value);
        [DllImport(Lib)] internal static extern IntPtr IsoVolumeProps_application(IntPtr isoVolumeProps);
        internal static string IsoVolumeProps_applicationString(IntPtr isoVolumeProps) { return Marshal.PtrToStringUni(IsoVolumeProps_application(isoVolumeProps)); }
        [DllImport(Lib)] internal static extern void IsoVolumeProps_setApplication(IntPtr isoVolumeProps, [MarshalAs(UnmanagedType.LPWStr)] string value);
        [DllImport(Lib)] internal static extern IntPtr IsoVolumeProps_bibliographicFile(IntPtr isoVolumeProps);
        internal static string IsoVolumeProps_bibliographicFileString(IntPtr isoVolumeProps) { return Marshal.PtrToStringUni(IsoVolumeProps_bibliographicFile(isoVolumeProps)); }
        [DllImport(Lib)] internal static extern void IsoVolumeProps_setBibliographicFile(IntPtr isoVolumeProps, [MarshalAs(UnmanagedType.LPWStr)] string value);
        [DllImport(Lib)] internal static extern IntPtr IsoVolumeProps_copyrightFile(IntPtr isoVolumeProps);
        internal static string IsoVolumeProps_copyrightFileString(IntPtr isoVolumeProps) { return Marshal.PtrToStringUni(IsoVolumeProps_copyrightFile(isoVolumeProps)); }
        [DllImport(Lib)] internal static extern void IsoVolumeProps_setCopyrightFile(IntPtr isoVolumeProps, [MarshalAs(UnmanagedType.LPWStr)] string value);
        [DllImport(Lib)] internal static extern IntPtr IsoVolumeProps_dataPreparer(IntPtr isoVolumeProps);
        internal static string IsoVolumeProps_dataPreparerString(IntPtr isoVolumeProps) { return Marshal.PtrToStringUni(IsoVolumeProps_dataPreparer(isoVolumeProps)); }
        [DllImport(Lib)] internal static extern void IsoVolumeProps_setDataPreparer(IntPtr isoVolumeProps, [MarshalAs(UnmanagedType.LPWStr)] string value);
        [DllImport(Lib)] internal static extern void IsoVolumeProps_setDotAppendedToNames(IntPtr isoVolumeProps, bool value);
        /// <summary>
        /// The dot and version name flags are four-byte BOOLs.
        /// </summary>
        [DllImport(Lib)] internal static extern bool IsoVolumeProps_isDotAppendedToNames(IntPtr isoVolumeProps);
        [DllImport(Lib)] internal static extern bool IsoVolumeProps_isVersionAppendedToNames(IntPtr isoVolumeProps);
        [DllImport(Lib)] internal static extern IntPtr IsoVolumeProps_publisher(IntPtr isoVolumeProps);
        internal static string IsoVolumeProps_publisherString(IntPtr isoVolumeProps) { return Marshal.PtrToStringUni(IsoVolumeProps_publisher(isoVolumeProps)); }
        [DllImport(Lib)] internal static extern void IsoVolumeProps_setPublisher(IntPtr isoVolumeProps, [MarshalAs(UnmanagedType.LPWStr)] string value);
        [DllImport(Lib)] internal static extern IntPtr IsoVolumeProps_systemID(IntPtr isoVolumeProps);
        internal static string IsoVolumeProps_systemIDString(IntPtr isoVolumeProps) { return Marshal.PtrToStringUni(IsoVolumeProps_systemID(isoVolumeProps)); }
        [DllImport(Lib)] internal static extern void IsoVolumeProps_setSystemID(IntPtr isoVolumeProps, [MarshalAs(UnmanagedType.LPWStr)] string value);
        [DllImport(Lib)] internal static extern void IsoVolumeProps_setVersionAppendedToNames(IntPtr isoVolumeProps, bool value);
        /// <summary>
        /// DateTime crosses through the marshaler's default conversion for DateTime, so the native
        /// signature must use the same representation.
        /// </summary>
        [DllImport(Lib)] internal static extern DateTime IsoVolumeProps_volumeCreationDateTime(IntPtr isoVolumeProps);
        [DllImport(Lib)] internal static extern void IsoVolumeProps_setVolumeCreationDateTime(IntPtr isoVolumeProps, DateTime value);
        [DllImport(Lib)] internal static extern IntPtr IsoVolumeProps_volumeLabel(IntPtr isoVolumeProps);
        internal static string IsoVolumeProps_volumeLabelString(IntPtr isoVolumeProps) { return Marshal.PtrToStringUni(IsoVolumeProps_volumeLabel(isoVolumeProps)); }
        [DllImport(Lib)] internal static extern void IsoVolumeProps_setVolumeLabel(IntPtr isoVolumeProps, [MarshalAs(UnmanagedType.LPWStr)] string value);
        [DllImport(Lib)] internal static extern IntPtr IsoVolumeProps_volumeSet(IntPtr isoVolumeProps);
        internal static string IsoVolumeProps_volumeSetString(IntPtr isoVolumeProps) { return Marshal.PtrToStringUni(IsoVolumeProps_volumeSet(isoVolumeProps)); }
        [DllImport(Lib)] internal static extern void IsoVolumeProps_setVolumeSet(IntPtr isoVolumeProps, [MarshalAs(UnmanagedType.LPWStr)] string value);

        #endregion

        #region JolietVolumeProps

        /// <summary>
        /// Joliet volume properties mirror the ISO set field for field, each through the same
        /// pointer-and-helper pattern.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr JolietVolumeProps_abstractFile(IntPtr jolietVolumeProps);
        internal static string JolietVolumeProps_abstractFileString(IntPtr jolietVolumeProps) { return Marshal.PtrToStringUni(JolietVolumeProps_abstractFile(jolietVolumeProps)); }
        [DllImport(Lib)] internal static extern void JolietVolumeProps_setAbstractFile(IntPtr jolietVolumeProps, [MarshalAs(UnmanagedType.LPWStr)] string value);
        [DllImport(Lib)] internal static extern IntPtr JolietVolumeProps_application(IntPtr jolietVolumeProps);
        internal static string JolietVolumeProps_applicationString(IntPtr jolietVolumeProps) { return Marshal.PtrToStringUni(JolietVolumeProps_application(jolietVolumeProps)); }
        [DllImport(Lib)] internal static extern void JolietVolumeProps_setApplication(IntPtr jolietVolumeProps, [MarshalAs(UnmanagedType.LPWStr)] string value);
        [DllImport(Lib)] internal static extern IntPtr JolietVolumeProps_bibliographicFile(IntPtr jolietVolumeProps);
        internal static string JolietVolumeProps_bibliographicFileString(IntPtr jolietVolumeProps) { return Marshal.PtrToStringUni(JolietVolumeProps_bibliographicFile(jolietVolumeProps)); }
        [DllImport(Lib)] internal static extern void JolietVolumeProps_setBibliographicFile(IntPtr jolietVolumeProps, [MarshalAs(UnmanagedType.LPWStr)] string value);
        [DllImport(Lib)] internal static extern IntPtr JolietVolumeProps_copyrightFile(IntPtr jolietVolumeProps);
        internal static string JolietVolumeProps_copyrightFileString(IntPtr jolietVolumeProps) { return Marshal.PtrToStringUni(JolietVolumeProps_copyrightFile(jolietVolumeProps)); }
        [DllImport(Lib)] internal static extern void JolietVolumeProps_setCopyrightFile(IntPtr jolietVolumeProps, [MarshalAs(UnmanagedType.LPWStr)] string value);
        [DllImport(Lib)] internal static extern IntPtr JolietVolumeProps_dataPreparer(IntPtr jolietVolumeProps);
        internal static string JolietVolumeProps_dataPreparerString(IntPtr jolietVolumeProps) { return Marshal.PtrToStringUni(JolietVolumeProps_dataPreparer(jolietVolumeProps)); }
        [DllImport(Lib)] internal static extern void JolietVolumeProps_setDataPreparer(IntPtr jolietVolumeProps, [MarshalAs(UnmanagedType.LPWStr)] string value);
        [DllImport(Lib)] internal static extern void JolietVolumeProps_setDotAppendedToNames(IntPtr jolietVolumeProps, bool value);
        [DllImport(Lib)] internal static extern bool JolietVolumeProps_isDotAppendedToNames(IntPtr jolietVolumeProps);
        [DllImport(Lib)] internal static extern bool JolietVolumeProps_isVersionAppendedToNames(IntPtr jolietVolumeProps);
        [DllImport(Lib)] internal static extern IntPtr JolietVolumeProps_publisher(IntPtr jolietVolumeProps);
        internal static string JolietVolumeProps_publisherString(IntPtr jolietVolumeProps) { return Marshal.PtrToStringUni(JolietVolumeProps_publisher(jolietVolumeProps)); }
        [DllImport(Lib)] internal static extern void JolietVolumeProps_setPublisher(IntPtr jolietVolumeProps, [MarshalAs(UnmanagedType.LPWStr)] string value);
        [DllImport(Lib)] internal static extern IntPtr JolietVolumeProps_systemID(IntPtr jolietVolumeProps);
        internal static string JolietVolumeProps_systemIDString(IntPtr jolietVolumeProps) { return Marshal.PtrToStringUni(JolietVolumeProps_systemID(jolietVolumeProps)); }
        [DllImport(Lib)] internal static extern void JolietVolumeProps_setSystemID(IntPtr jolietVolumeProps, [MarshalAs(UnmanagedType.LPWStr)] string value);
        [DllImport(Lib)] internal static extern void JolietVolumeProps_setVersionAppendedToNames(IntPtr jolietVolumeProps, bool value);
        /// <summary>
        /// Uses the same default DateTime marshaling as the ISO creation time.
        /// </summary>
        [DllImport(Lib)] internal static extern DateTime JolietVolumeProps_volumeCreationDateTime(IntPtr jolietVolumeProps);
        [DllImport(Lib)] internal static extern void JolietVolumeProps_setVolumeCreationDateTime(IntPtr jolietVolumeProps, DateTime value);
        [DllImport(Lib)] internal static extern IntPtr JolietVolumeProps_volumeLabel(IntPtr jolietVolumeProps);
        internal static string JolietVolumeProps_volumeLabelString(IntPtr jolietVolumeProps) { return Marshal.PtrToStringUni(JolietVolumeProps_volumeLabel(jolietVolumeProps)); }
        [DllImport(Lib)] internal static extern void JolietVolumeProps_setVolumeLabel(IntPtr jolietVolumeProps, [MarshalAs(UnmanagedType.LPWStr)] string value);
        [DllImport(Lib)] internal static extern IntPtr JolietVolumeProps_volumeSet(IntPtr jolietVolumeProps);
        internal static string JolietVolumeProps_volumeSetString(IntPtr jolietVolumeProps) { return Marshal.PtrToStringUni(JolietVolumeProps_volumeSet(jolietVolumeProps)); }
        [DllImport(Lib)] internal static extern void JolietVolumeProps_setVolumeSet(IntPtr jolietVolumeProps, [MarshalAs(UnmanagedType.LPWStr)] string value);

        #endregion

        #region UdfVolumeProps

        /// <summary>
        /// UDF properties add enum fields for the allocation descriptor type, revision and text
        /// encoding, each passed as its underlying integer.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr UdfVolumeProps_abstractFile(IntPtr udfVolumeProps);
        internal static string UdfVolumeProps_abstractFileString(IntPtr udfVolumeProps) { return Marshal.PtrToStringUni(UdfVolumeProps_abstractFile(udfVolumeProps)); }
        [DllImport(Lib)] internal static extern void UdfVolumeProps_setAbstractFile(IntPtr udfVolumeProps, [MarshalAs(UnmanagedType.LPWStr)] string value);
        [DllImport(Lib)] internal static extern UdfAllocDescType UdfVolumeProps_allocDescType(IntPtr udfVolumeProps);
        [DllImport(Lib)] internal static extern void UdfVolumeProps_setAllocDescType(IntPtr udfVolumeProps, UdfAllocDescType value);
        [DllImport(Lib)] internal static extern IntPtr UdfVolumeProps_copyrightFile(IntPtr udfVolumeProps);
        internal static string UdfVolumeProps_copyrightFileString(IntPtr udfVolumeProps) { return Marshal.PtrToStringUni(UdfVolumeProps_copyrightFile(udfVolumeProps)); }
        [DllImport(Lib)] internal static extern void UdfVolumeProps_setCopyrightFile(IntPtr udfVolumeProps, [MarshalAs(UnmanagedType.LPWStr)] string value);
        [DllImport(Lib)] internal static extern bool UdfVolumeProps_protectedContent(IntPtr udfVolumeProps);
        [DllImport(Lib)] internal static extern void UdfVolumeProps_setProtectedContent(IntPtr udfVolumeProps, bool value);
        [DllImport(Lib)] internal static extern UdfRevision UdfVolumeProps_revision(IntPtr udfVolumeProps);
        [DllImport(Lib)] internal static extern void UdfVolumeProps_setRevision(IntPtr udfVolumeProps, UdfRevision value);
        [DllImport(Lib)] internal static extern UdfTextEncoding UdfVolumeProps_textEncoding(IntPtr udfVolumeProps);
        [DllImport(Lib)] internal static extern void UdfVolumeProps_setTextEncoding(IntPtr udfVolumeProps, UdfTextEncoding value);
        /// <summary>
        /// Uses the same DateTime marshaling as the ISO and Joliet creation times.
        /// </summary>
        [DllImport(Lib)] internal static extern DateTime UdfVolumeProps_volumeCreationDateTime(IntPtr udfVolumeProps);
        [DllImport(Lib)] internal static extern void UdfVolumeProps_setVolumeCreationDateTime(IntPtr udfVolumeProps, DateTime value);
        [DllImport(Lib)] internal static extern IntPtr UdfVolumeProps_volumeLabel(IntPtr udfVolumeProps);
        internal static string UdfVolumeProps_volumeLabelString(IntPtr udfVolumeProps) { return Marshal.PtrToStringUni(UdfVolumeProps_volumeLabel(udfVolumeProps)); }
        [DllImport(Lib)] internal static extern void UdfVolumeProps_setVolumeLabel(IntPtr udfVolumeProps, [MarshalAs(UnmanagedType.LPWStr)] string value);
        [DllImport(Lib)] internal static extern IntPtr UdfVolumeProps_volumeSet(IntPtr udfVolumeProps);
        internal static string UdfVolumeProps_volumeSetString(IntPtr udfVolumeProps) { return Marshal.PtrToStringUni(UdfVolumeProps_volumeSet(udfVolumeProps)); }
        [DllImport(Lib)] internal static extern void UdfVolumeProps_setVolumeSet(IntPtr udfVolumeProps, [MarshalAs(UnmanagedType.LPWStr)] string value);

        #endregion

        #region BootProps

        /// <summary>
        /// Boot settings for a bootable image: emulation, image file, load segment, platform and
        /// sector count. The segment and count are ushort, so each is capped at 65535.
        /// </summary>
        [DllImport(Lib)] internal static extern BootEmulation BootProps_emulation(IntPtr bootProps);
        [DllImport(Lib)] internal static extern void BootProps_setEmulation(IntPtr bootProps, BootEmulation value);
        [DllImport(Lib)] internal static extern IntPtr BootProps_imageFile(IntPtr bootProps);
        internal static string BootProps_imageFileString(IntPtr bootProps) { return Marshal.PtrToStringUni(BootProps_imageFile(bootProps)); }
        [DllImport(Lib)] internal static extern void BootProps_setImageFile(IntPtr bootProps, [MarshalAs(UnmanagedType.LPWStr)] string value);
        [DllImport(Lib)] internal static extern ushort BootProps_loadSegment(IntPtr bootProps);
        [DllImport(Lib)] internal static extern void BootProps_setLoadSegment(IntPtr bootProps, ushort value);
        [DllImport(Lib)] internal static extern BootPlatformID BootProps_platformID(IntPtr bootProps);
        [DllImport(Lib)] internal static extern void BootProps_setPlatformID(IntPtr bootProps, BootPlatformID value);
        [DllImport(Lib)] internal static extern ushort BootProps_sectorCount(IntPtr bootProps);
        [DllImport(Lib)] internal static extern void BootProps_setSectorCount(IntPtr bootProps, ushort value);

        #endregion

        #region CachePolicy

        /// <summary>
        /// Small-file caching settings: the size and threshold are int, and the enable flag is a
        /// four-byte BOOL.
        /// </summary>
        [DllImport(Lib)] internal static extern bool CachePolicy_cacheSmallFiles(IntPtr cachePolicy);
        [DllImport(Lib)] internal static extern void CachePolicy_setCacheSmallFiles(IntPtr cachePolicy, bool value);
        [DllImport(Lib)] internal static extern int CachePolicy_smallFilesCacheSize(IntPtr cachePolicy);
        [DllImport(Lib)] internal static extern void CachePolicy_setSmallFilesCacheSize(IntPtr cachePolicy, int value);
        [DllImport(Lib)] internal static extern int CachePolicy_smallFileSizeThreshold(IntPtr cachePolicy);
        [DllImport(Lib)] internal static extern void CachePolicy_setSmallFileSizeThreshold(IntPtr cachePolicy, int value);

        #endregion

        #region DataFile

        /// <summary>
        /// A DataFile node can be a directory with children or a file. Its content comes from a
        /// path or a StreamCallback stream, chosen by the data source type.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr CreateDataFile();
        [DllImport(Lib)] internal static extern IntPtr DataFile_children(IntPtr dataFile);
        [DllImport(Lib)] internal static extern DateTime DataFile_creationDateTime(IntPtr dataFile);
        [DllImport(Lib)] internal static extern void DataFile_setCreationDateTime(IntPtr dataFile, DateTime fileTime);
        [DllImport(Lib)] internal static extern DataSourceType DataFile_dataSource(IntPtr dataFile);
        [DllImport(Lib)] internal static extern void DataFile_setDataSource(IntPtr dataFile, DataSourceType dataSource);
        [DllImport(Lib)] internal static extern void DataFile_setDataStream(IntPtr dataFile, StreamCallback streamCallback, IntPtr reserved);
        [DllImport(Lib)] internal static extern bool DataFile_directory(IntPtr dataFile);
        [DllImport(Lib)] internal static extern void DataFile_setDirectory(IntPtr dataFile, bool isDirectory);
        /// <summary>
        /// The disc address is uint, while the size is long.
        /// </summary>
        [DllImport(Lib)] internal static extern uint DataFile_discAddress(IntPtr dataFile);
        [DllImport(Lib)] internal static extern void DataFile_setDiscAddress(IntPtr dataFile, uint discAddress);
        /// <summary>
        /// The exclude and hidden masks are raw int bit sets with no enum attached.
        /// </summary>
        [DllImport(Lib)] internal static extern int DataFile_excludeMask(IntPtr dataFile);
        [DllImport(Lib)] internal static extern void DataFile_setExcludeMask(IntPtr dataFile, int excludeMask);
        [DllImport(Lib)] internal static extern int DataFile_hiddenMask(IntPtr dataFile);
        [DllImport(Lib)] internal static extern void DataFile_setHiddenMask(IntPtr dataFile, int hiddenMask);
        [DllImport(Lib)] internal static extern IntPtr DataFile_longFilename(IntPtr dataFile);
        internal static string DataFile_longFilenameString(IntPtr dataFile) { return Marshal.PtrToStringUni(DataFile_longFilename(dataFile)); }
        [DllImport(Lib)] internal static extern void DataFile_setLongFilename(IntPtr dataFile, [MarshalAs(UnmanagedType.LPWStr)] string longFilename);
        [DllImport(Lib)] internal static extern IntPtr DataFile_path(IntPtr dataFile);
        internal static string DataFile_pathString(IntPtr dataFile) { return Marshal.PtrToStringUni(DataFile_path(dataFile)); }
        [DllImport(Lib)] internal static extern void DataFile_setPath(IntPtr dataFile, [MarshalAs(UnmanagedType.LPWStr)] string filePath);
        [DllImport(Lib)] internal static extern IntPtr DataFile_shortFilename(IntPtr dataFile);
        internal static string DataFile_shortFilenameString(IntPtr dataFile) { return Marshal.PtrToStringUni(DataFile_shortFilename(dataFile)); }
        [DllImport(Lib)] internal static extern void DataFile_setShortFilename(IntPtr dataFile, [MarshalAs(UnmanagedType.LPWStr)] string shortFilename);
        [DllImport(Lib)] internal static extern long DataFile_size(IntPtr dataFile);
        [DllImport(Lib)] internal static extern void DataFile_setSize(IntPtr dataFile, long fileSize);
        /// <summary>
        /// Returns a UdfFileProps handle that belongs to the file and has no release function.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr DataFile_udfProps(IntPtr dataFile);
        [DllImport(Lib)] internal static extern void DataFile_release(IntPtr dataFile);

        #endregion

        #region DataFileList

        [DllImport(Lib)] internal static extern void DataFileList_add(IntPtr dataFileList, IntPtr item);
        /// <summary>
        /// Takes a uint index, unlike the int indexes of the other lists in this class.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr DataFileList_at(IntPtr dataFileList, uint index);
        [DllImport(Lib)] internal static extern int DataFileList_count(IntPtr dataFileList);

        #endregion

        #region UdfFileProps

        /// <summary>
        /// Directory and file permissions are plain int. extents returns a UdfExtentList handle.
        /// </summary>
        [DllImport(Lib)] internal static extern int UdfFileProps_dirPermissions(IntPtr udfFileProps);
        [DllImport(Lib)] internal static extern void UdfFileProps_setDirPermissions(IntPtr udfFileProps, int dirPermissions);
        [DllImport(Lib)] internal static extern IntPtr UdfFileProps_extents(IntPtr udfFileProps);
        [DllImport(Lib)] internal static extern int UdfFileProps_filePermissions(IntPtr udfFileProps);
        [DllImport(Lib)] internal static extern void UdfFileProps_setFilePermissions(IntPtr udfFileProps, int filePermissions);

        #endregion

        #region UdfExtent

        /// <summary>
        /// An extent is a uint address, a ulong length and a ushort partition. Extents made with
        /// CreateUdfExtent are freed with UdfExtent_release.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr CreateUdfExtent();
        [DllImport(Lib)] internal static extern uint UdfExtent_address(IntPtr udfExtent);
        [DllImport(Lib)] internal static extern void UdfExtent_setAddress(IntPtr udfExtent, uint address);
        [DllImport(Lib)] internal static extern ulong UdfExtent_length(IntPtr udfExtent);
        [DllImport(Lib)] internal static extern void UdfExtent_setLength(IntPtr udfExtent, ulong length);
        [DllImport(Lib)] internal static extern ushort UdfExtent_partition(IntPtr udfExtent);
        [DllImport(Lib)] internal static extern void UdfExtent_setPartition(IntPtr udfExtent, ushort partition);
        [DllImport(Lib)] internal static extern void UdfExtent_release(IntPtr udfExtent);

        #endregion

        #region UdfExtentList

        /// <summary>
        /// Manages UdfExtent handles inside a file's UDF properties.
        /// </summary>
        [DllImport(Lib)] internal static extern void UdfExtentList_add(IntPtr udfExtentList, IntPtr extent);
        [DllImport(Lib)] internal static extern IntPtr UdfExtentList_at(IntPtr udfExtentList, int index);
        [DllImport(Lib)] internal static extern void UdfExtentList_clear(IntPtr udfExtentList);
        [DllImport(Lib)] internal static extern int UdfExtentList_count(IntPtr udfExtentList);

        #endregion

        #region DiscCopy

        /// <summary>
        /// Disc copy works per medium. BD and DVD copies take only a temporary-file flag, while CD
        /// copies also take read and write methods.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr CreateDiscCopy();
        /// <summary>
        /// The callback class is copied only for this call. Its delegates must be kept alive for
        /// the whole copy.
        /// </summary>
        [DllImport(Lib)] internal static extern void DiscCopy_setCallback(IntPtr discCopy, DiscCopyCallback_C callback);
        [DllImport(Lib)] internal static extern bool DiscCopy_copyBD(IntPtr discCopy, IntPtr destinationDevice, IntPtr sourceDevice, bool useTemporaryFiles);
        [DllImport(Lib)] internal static extern bool DiscCopy_copyCD(IntPtr discCopy, IntPtr destinationDevice, IntPtr sourceDevice, bool useTemporaryFiles, CDCopyReadMethod readMethod, CDCopyWriteMethod writeMethod);
        [DllImport(Lib)] internal static extern bool DiscCopy_copyDVD(IntPtr discCopy, IntPtr destinationDevice, IntPtr sourceDevice, bool useTemporaryFiles);
        [DllImport(Lib)] internal static extern bool DiscCopy_createImageFromBD(IntPtr discCopy, [MarshalAs(UnmanagedType.LPWStr)] string imageFile, IntPtr sourceDevice);
        [DllImport(Lib)] internal static extern bool DiscCopy_createImageFromCD(IntPtr discCopy, [MarshalAs(UnmanagedType.LPWStr)] string imageFile, IntPtr sourceDevice, CDCopyReadMethod readMethod);
        [DllImport(Lib)] internal static extern bool DiscCopy_createImageFromDVD(IntPtr discCopy, [MarshalAs(UnmanagedType.LPWStr)] string imageFile, IntPtr sourceDevice);
        [DllImport(Lib)] internal static extern void DiscCopy_setDeleteImageAfterBurn(IntPtr discCopy, bool deleteImageAfterBurn);
        [DllImport(Lib)] internal static extern IntPtr DiscCopy_error(IntPtr discCopy);
        /// <summary>
        /// Returns the handle of the device involved in the last error.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr DiscCopy_errorDevice(IntPtr discCopy);
        [DllImport(Lib)] internal static extern void DiscCopy_setSimulateBurn(IntPtr discCopy, bool simulateWrite);
        [DllImport(Lib)] internal static extern bool DiscCopy_writeImageToBD(IntPtr discCopy, IntPtr destinationDevice, [MarshalAs(UnmanagedType.LPWStr)] string imageFile);
        [DllImport(Lib)] internal static extern bool DiscCopy_writeImageToCD(IntPtr discCopy, IntPtr destinationDevice, [MarshalAs(UnmanagedType.LPWStr)] string imageFile, CDCopyWriteMethod writeMethod);
        [DllImport(Lib)] internal static extern bool DiscCopy_writeImageToDVD(IntPtr discCopy, IntPtr destinationDevice, [MarshalAs(UnmanagedType.LPWStr)] string imageFile);
        [DllImport(Lib)] internal static extern void DiscCopy_release(IntPtr discCopy);

        #endregion

        #region DiscArchive

        /// <summary>
        /// The archive handle is configured with content, a footer and a footer policy.
        /// prepareLayout returns a DiscLayout handle per device, which commitLayout or
        /// rollbackLayout then takes, and hasNextDisc reports whether another disc is needed.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr CreateDiscArchive();
        [DllImport(Lib)] internal static extern void DiscArchive_setCallback(IntPtr discArchive, DiscArchiveCallback callback);
        [DllImport(Lib)] internal static extern bool DiscArchive_commitLayout(IntPtr discArchive, IntPtr layout);
        [DllImport(Lib)] internal static extern void DiscArchive_setContent(IntPtr discArchive, IntPtr file);
        [DllImport(Lib)] internal static extern IntPtr DiscArchive_error(IntPtr discArchive);
        [DllImport(Lib)] internal static extern void DiscArchive_setFooter(IntPtr discArchive, IntPtr file);
        /// <summary>
        /// The policy's delegates must stay referenced for as long as the archive may call add or
        /// size.
        /// </summary>
        [DllImport(Lib)] internal static extern void DiscArchive_setFooterPolicy(IntPtr discArchive, DiscArchiveFooterPolicy footerPolicy);
        [DllImport(Lib)] internal static extern bool DiscArchive_hasNextDisc(IntPtr discArchive);
        [DllImport(Lib)] internal static extern bool DiscArchive_prepareArchive(IntPtr discArchive);
        [DllImport(Lib)] internal static extern IntPtr DiscArchive_prepareLayout(IntPtr discArchive, IntPtr device, bool keepExistingContent);
        [DllImport(Lib)] internal static extern bool DiscArchive_rollbackLayout(IntPtr discArchive, IntPtr layout);
        [DllImport(Lib)] internal static extern void DiscArchive_release(IntPtr discArchive);

        #endregion

        #region DiscLayout

        /// <summary>
        /// A layout is opened, written in steps (content, file system, footer) and closed. Its
        /// image size and free space are int.
        /// </summary>
        [DllImport(Lib)] internal static extern void DiscLayout_setCallback(IntPtr discLayout, DiscLayoutCallback callback);
        [DllImport(Lib)] internal static extern bool DiscLayout_close(IntPtr discLayout);
        [DllImport(Lib)] internal static extern IntPtr DiscLayout_content(IntPtr discLayout);
        [DllImport(Lib)] internal static extern IntPtr DiscLayout_contentOnDisc(IntPtr discLayout);
        [DllImport(Lib)] internal static extern void DiscLayout_setDevice(IntPtr discLayout, IntPtr device);
        [DllImport(Lib)] internal static extern IntPtr DiscLayout_error(IntPtr discLayout);
        [DllImport(Lib)] internal static extern IntPtr DiscLayout_footer(IntPtr discLayout);
        [DllImport(Lib)] internal static extern void DiscLayout_setFooter(IntPtr discLayout, IntPtr dataFile);
        [DllImport(Lib)] internal static extern int DiscLayout_imageSize(IntPtr discLayout);
        [DllImport(Lib)] internal static extern int DiscLayout_mediaFreeSpace(IntPtr discLayout);
        [DllImport(Lib)] internal static extern bool DiscLayout_open(IntPtr discLayout);
        [DllImport(Lib)] internal static extern int DiscLayout_sessionStartAddress(IntPtr discLayout);
        [DllImport(Lib)] internal static extern void DiscLayout_setSessionStartAddress(IntPtr discLayout, int value);
        [DllImport(Lib)] internal static extern IntPtr DiscLayout_volumeLabel(IntPtr discLayout);
        internal static string DiscLayout_volumeLabelString(IntPtr discLayout) { return Marshal.PtrToStringUni(DiscLayout_volumeLabel(discLayout)); }
        [DllImport(Lib)] internal static extern void DiscLayout_setVolumeLabel(IntPtr discLayout, [MarshalAs(UnmanagedType.LPWStr)] string value);
        [DllImport(Lib)] internal static extern bool DiscLayout_writeContent(IntPtr discLayout);
        [DllImport(Lib)] internal static extern bool DiscLayout_writeFileSystem(IntPtr discLayout, bool dismountVolume);
        [DllImport(Lib)] internal static extern bool DiscLayout_writeFooter(IntPtr discLayout);
        [DllImport(Lib)] internal static extern void DiscLayout_release(IntPtr discLayout);

        #endregion

        #region VideoDVD

        /// <summary>
        /// A video DVD layout is set from a DataFile tree or a root folder, together with a
        /// validation setting.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr CreateVideoDVD();
        [DllImport(Lib)] internal static extern IntPtr VideoDVD_copyImageLayout(IntPtr videoDVD);
        [DllImport(Lib)] internal static extern IntPtr VideoDVD_error(IntPtr videoDVD);
        [DllImport(Lib)] internal static extern bool VideoDVD_setImageLayout(IntPtr videoDVD, IntPtr layout);
        [DllImport(Lib)] internal static extern bool VideoDVD_setImageLayoutFromFolder(IntPtr videoDVD, [MarshalAs(UnmanagedType.LPWStr)] string rootFolder);
        [DllImport(Lib)] internal static extern VideoDVDValidation VideoDVD_validation(IntPtr videoDVD);
        [DllImport(Lib)] internal static extern void VideoDVD_setValidation(IntPtr videoDVD, VideoDVDValidation value);
        [DllImport(Lib)] internal static extern void VideoDVD_release(IntPtr videoDVD);

        #endregion

        #region BlockDevice

        /// <summary>
        /// A block device wraps a Device handle. It is opened with int flags and a start address,
        /// written with raw buffers, and finalized with a layout, a UTF-16 volume label and close
        /// flags.
        /// </summary>
        [DllImport(Lib)] internal static extern IntPtr CreateBlockDevice();
        [DllImport(Lib)] internal static extern bool BlockDevice_close(IntPtr blockDevice);
        [DllImport(Lib)] internal static extern void BlockDevice_setDevice(IntPtr blockDevice, IntPtr device);
        [DllImport(Lib)] internal static extern IntPtr BlockDevice_error(IntPtr blockDevice);
        [DllImport(Lib)] internal static extern bool BlockDevice_finalizeDisc(IntPtr blockDevice, IntPtr layout, [MarshalAs(UnmanagedType.LPWStr)] string volumeLabel, bool closeTrack, bool closeSession, bool closeDisc, bool dismount);
        [DllImport(Lib)] internal static extern bool BlockDevice_isFinalized(IntPtr blockDevice);
        [DllImport(Lib)] internal static extern bool BlockDevice_open(IntPtr blockDevice, int openFlags, int startAddress);
        [DllImport(Lib)] internal static extern IntPtr BlockDevice_tempDiscID(IntPtr blockDevice);
        internal static string BlockDevice_tempDiscIDString(IntPtr blockDevice) { return Marshal.PtrToStringUni(BlockDevice_tempDiscID(blockDevice)); }
        [DllImport(Lib)] internal static extern void BlockDevice_setTempDiscID(IntPtr blockDevice, [MarshalAs(UnmanagedType.LPWStr)] string value);
        /// <summary>
        /// dataLength is a uint byte count for the data at buffer.
        /// </summary>
        [DllImport(Lib)] internal static extern bool BlockDevice_write(IntPtr blockDevice, IntPtr buffer, uint dataLength);
        [DllImport(Lib)] internal static extern int BlockDevice_writeAddress(IntPtr blockDevice);
        [DllImport(Lib)] internal static extern void BlockDevice_release(IntPtr blockDevice);

        #endregion

        #region BDFormatParameters

        /// <summary>
        /// Frees a BDFormatParameters handle passed to Device_formatBD.
        /// </summary>
        [DllImport(Lib)] internal static extern void BDFormatParameters_release(IntPtr bdFormatParameters);

        #endregion

        #region ErrorInfo

        /// <summary>
        /// Reads any handle returned by the *_error functions: an int code, an ErrorFacility, and a
        /// UTF-16 message copied by ErrorInfo_messageString.
        /// </summary>
        [DllImport(Lib)] internal static extern int ErrorInfo_code(IntPtr errorInfo);
        [DllImport(Lib)] internal static extern ErrorFacility ErrorInfo_facility(IntPtr errorInfo);
        [DllImport(Lib)] internal static extern IntPtr ErrorInfo_message(IntPtr errorInfo);
        internal static string ErrorInfo_messageString(IntPtr errorInfo) { return Marshal.PtrToStringUni(ErrorInfo_message(errorInfo)); }

        #endregion
    }
}
