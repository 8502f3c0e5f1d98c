/*
 * Declares the managed side of calls into a native library. It defines callback delegates and
 * sequential classes that hand managed function pointers to native code, plus flat exports grouped
 * by object kind, each taking an opaque handle as its first argument. Handles come from the
 * dvdb_create_ factories and from getters such as VideoRecorder_devices,
 * VideoRecorder_loadDevicePlugin and VRDevice_config, and they are passed on to the matching
 * prefixed functions. Each object kind has an error export returning a handle that the ErrorInfo_
 * functions read, and the _helper methods convert returned string pointers. Every import and
 * callback uses the Cdecl convention.
 */
using System;
using System.Runtime.InteropServices;
using UnmanagedData = System.IntPtr;

namespace SolteLin.DVDBuilder
{
    // P/Invoke declarations of the native DVDBuilder library.
    // Strings go to native as terminated byte arrays (Util) and come back as pointers owned by native.
    internal static class Native
    {
        /// <summary>
        /// Every import binds to this name; the runtime adds the platform's library file extension
        /// when resolving it.
        /// </summary>
        private const string DllName = "SolteLinDVDBuilderNative";

        /************************
        * callbacks
        *
        ************************/
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate bool BoolCallback(IntPtr context);

        /// <summary>
        /// Serves the Close and DisposeStream slots of StreamCallback.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void VoidCallback(IntPtr context);

        /// <summary>
        /// Returns a 64-bit value, used for the Size and Position slots, so values beyond the int
        /// range fit.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate long LongCallback(IntPtr context);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ProgressCallback(int progress, IntPtr context);

        /// <summary>
        /// The enum crosses as its underlying integer type.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void StatusCallback(DVDBuilderStatus status, IntPtr context);

        /// <summary>
        /// The ref parameter becomes a pointer to an int on the native side, through which the
        /// callee reports the count read.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate bool ReadCallback(IntPtr buffer, int bufferSize, ref int totalRead, IntPtr context);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate bool WriteCallback(IntPtr buffer, int dataSize, IntPtr context);

        /// <summary>
        /// The position is 64-bit, like the values of the Size and Position slots.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate bool SeekCallback(long position, IntPtr context);

        /// <summary>
        /// The file name arrives as a raw pointer rather than a string, so the callee converts it
        /// itself. [In, Out] makes the marshaler copy the stream table the callee fills back to
        /// native memory when the callback returns.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate bool CreateStreamCallback(UnmanagedData fileName, [In, Out] StreamCallback dataStream, IntPtr context);

        /// <summary>
        /// Sequential layout makes field order the native struct layout, so fields must not be
        /// reordered. Each delegate field is marshaled as a function pointer, and the object passed
        /// to DVDBuilder_setCallback has to stay reachable while native code may call it, since the
        /// garbage collector does not track native copies.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class DVDBuilderCCallback
        {
            public IntPtr Context;
            /// <summary>
            /// A bool return crosses as a four-byte BOOL, the default for delegates and imports
            /// without MarshalAs.
            /// </summary>
            public BoolCallback OnContinue;
            public ProgressCallback OnProgress;
            public StatusCallback OnStatus;
        }

        // filled by managed code inside InputDataStreamFactoryCallback.Create
        [StructLayout(LayoutKind.Sequential)]
        public class StreamCallback
        {
            /// <summary>
            /// Field order is the native layout; adding or moving a slot changes every offset after
            /// it.
            /// </summary>
            public IntPtr Context;
            public BoolCallback Open;
            public VoidCallback Close;
            public BoolCallback IsOpen;
            public BoolCallback CanRead;
            public BoolCallback CanWrite;
            public BoolCallback CanSeek;
            public ReadCallback Read;
            public WriteCallback Write;
            /// <summary>
            /// Size and Position share one signature, so the two slots are told apart only by their
            /// place in this class.
            /// </summary>
            public LongCallback Size;
            public LongCallback Position;
            public SeekCallback Seek;
            public VoidCallback DisposeStream;
        }

        /// <summary>
        /// Passed to DVDBuilder_setInputDataStreamFactory; Create receives a file name and fills a
        /// StreamCallback for it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class InputDataStreamFactoryCallback
        {
            public IntPtr Context;
            public CreateStreamCallback Create;
        }

        /************************
        * common
        *
        ************************/
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Reference_release(IntPtr obj);

        /// <summary>
        /// A byte array crosses as a pointer to its first element.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int dvdb_set_license(byte[] license);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int dvdb_license_status();

        /// <summary>
        /// Both arguments use the same byte-array form; the result is a four-byte BOOL.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool dvdb_is_licensed(byte[] product, byte[] feature);

        /// <summary>
        /// All ErrorInfo_ functions take the handle returned by one of the _error exports.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ErrorInfo_code(UnmanagedData error);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern ErrorFacility ErrorInfo_facility(UnmanagedData error);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ErrorInfo_hint(UnmanagedData error);

        /// <summary>
        /// Returns a raw pointer; callers go through the helper below to get a managed string.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr ErrorInfo_message(UnmanagedData error);

        /// <summary>
        /// Wraps the hint pointer in a string via Util.GetStringFromNative, so callers never handle
        /// the raw pointer.
        /// </summary>
        public static string ErrorInfo_hint_helper(UnmanagedData error)
        {
            return Util.GetStringFromNative(ErrorInfo_hint(error));
        }

        public static string ErrorInfo_message_helper(UnmanagedData error)
        {
            return Util.GetStringFromNative(ErrorInfo_message(error));
        }

        /************************
        * DVDBuilder
        *
        ************************/
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr dvdb_create_dvd_builder();

        /// <summary>
        /// The class is passed as a pointer to a marshaled copy of its fields, so later changes to
        /// the managed object are not seen by native code.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DVDBuilder_setCallback(IntPtr builder, DVDBuilderCCallback callback);

        /// <summary>
        /// Unlike ErrorInfo_hint, no helper converts this pointer, so callers decode it themselves.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DVDBuilder_projectFile(IntPtr builder);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DVDBuilder_setProjectFile(IntPtr builder, byte[] projectFile);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DVDBuilder_outputFolder(IntPtr builder);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DVDBuilder_setOutputFolder(IntPtr builder, byte[] outputFolder);

        /// <summary>
        /// Returns the error handle read by the ErrorInfo_ functions.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern UnmanagedData DVDBuilder_error(IntPtr builder);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DVDBuilder_setInputDataStreamFactory(IntPtr builder, InputDataStreamFactoryCallback factory);

        /// <summary>
        /// Takes project data as a raw pointer and a size instead of a managed array, so the caller
        /// must keep that memory valid during the call.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DVDBuilder_setProject(IntPtr builder, IntPtr project, int size);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool DVDBuilder_build(IntPtr builder);

        /************************
        * SubpictureEncoder
        *
        ************************/
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr dvdb_create_subpicture_encoder();

        /// <summary>
        /// Input and output file names use the byte-array string form; the result is a four-byte
        /// BOOL.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SubpictureEncoder_encode(IntPtr encoder, byte[] inputFile, byte[] outputFile);

        /// <summary>
        /// Colors are addressed by an integer index and carried as plain ints.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SubpictureEncoder_imageMaskColor(IntPtr encoder, int index);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SubpictureEncoder_setImageMaskColor(IntPtr encoder, int index, int color);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern UnmanagedData SubpictureEncoder_error(IntPtr encoder);

        /************************
        * VideoRecorder
        *
        ************************/
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr dvdb_create_video_recorder();

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool VideoRecorder_start(IntPtr recorder);

        /// <summary>
        /// Same signature as VideoRecorder_start; only the exported name differs.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool VideoRecorder_startAsync(IntPtr recorder);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool VideoRecorder_prepareMedia(IntPtr recorder);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool VideoRecorder_stop(IntPtr recorder);

        /// <summary>
        /// Data goes as a raw pointer plus byte count, so a managed buffer has to be pinned or
        /// copied to native memory first.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool VideoRecorder_write(IntPtr recorder, IntPtr data, int size);

        /// <summary>
        /// Returns the list handle that VRDeviceList_clear and VRDeviceList_add operate on.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr VideoRecorder_devices(IntPtr recorder);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void VRDeviceList_clear(IntPtr list);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void VRDeviceList_add(IntPtr list, IntPtr device);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern UnmanagedData VideoRecorder_error(IntPtr recorder);

        /// <summary>
        /// Returns a plugin handle for the VRDevicePlugin_ functions.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr VideoRecorder_loadDevicePlugin(IntPtr recorder, byte[] path);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool VideoRecorder_finalizeMedia(IntPtr recorder);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool VideoRecorder_finalizeSupported(IntPtr recorder);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool VideoRecorder_finalized(IntPtr recorder);

        /// <summary>
        /// The 2-suffixed variants take a device index; VideoRecorder_titles and
        /// VideoRecorder_deviceError take the same kind of index.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool VideoRecorder_finalized2(IntPtr recorder, int deviceIndex);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern long VideoRecorder_mediaFreeSpace(IntPtr recorder);

        /// <summary>
        /// Free space is a 64-bit count, as for VRDevice_mediaFreeSpace.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern long VideoRecorder_mediaFreeSpace2(IntPtr recorder, int deviceIndex);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int VideoRecorder_averageBitrate(IntPtr recorder);

        /// <summary>
        /// Returns an enumeration handle read with TitleEnum_count and TitleEnum_item, whose items
        /// go to Title_duration.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr VideoRecorder_titles(IntPtr recorder, int deviceIndex);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TitleEnum_count(IntPtr titles);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr TitleEnum_item(IntPtr titles, int index);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern double Title_duration(IntPtr title);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern UnmanagedData VideoRecorder_deviceError(IntPtr recorder, int deviceIndex);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool VideoRecorder_allowMuxBufferUnderflow(IntPtr recorder);

        /// <summary>
        /// bool parameters also cross as four-byte BOOLs.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void VideoRecorder_setAllowMuxBufferUnderflow(IntPtr recorder, bool allow);

        /************************
        * VRDevicePlugin
        *
        ************************/
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr VRDevicePlugin_createOpticalDiscDevice(IntPtr plugin, sbyte letter, bool exclusiveAccess);

        /// <summary>
        /// Takes an opaque handle, the same type OpticalDiscDeviceConfig_deviceHandle returns,
        /// instead of a drive letter.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr VRDevicePlugin_createOpticalDiscDevice2(IntPtr plugin, IntPtr handle);

        /// <summary>
        /// The folder path uses the byte-array string form.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr VRDevicePlugin_createFileSystemDevice(IntPtr plugin, byte[] folder);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int VRDevicePlugin_apiRevision(IntPtr plugin);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool VRDevicePlugin_enableTraceLog(IntPtr plugin, byte[] logFile, bool useExistingFile);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void VRDevicePlugin_disableTraceLog(IntPtr plugin);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern UnmanagedData VRDevicePlugin_error(IntPtr plugin);

        /************************
        * VRDevice and its configs
        *
        ************************/
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern long VRDevice_mediaFreeSpace(IntPtr device);

        /// <summary>
        /// Returns a config handle read with the FileSystemDeviceConfig_ or
        /// OpticalDiscDeviceConfig_ functions.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr VRDevice_config(IntPtr device);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern int VRDevice_type(IntPtr device);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool VRDevice_initialize(IntPtr device);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern UnmanagedData VRDevice_error(IntPtr device);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool VRDevice_mediaIsReWritable(IntPtr device);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool VRDevice_mediaIsBlank(IntPtr device);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool VRDevice_eraseMedia(IntPtr device);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool VRDevice_notifyOSFileSystemChanged(IntPtr device);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr FileSystemDeviceConfig_folder(IntPtr config);

        /// <summary>
        /// Converts the native folder pointer to a managed string with the shared Util routine.
        /// </summary>
        public static string FileSystemDeviceConfig_folder_helper(IntPtr config)
        {
            return Util.GetStringFromNative(FileSystemDeviceConfig_folder(config));
        }

        /// <summary>
        /// The drive letter is a signed byte, the same type VRDevicePlugin_createOpticalDiscDevice
        /// takes.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern sbyte OpticalDiscDeviceConfig_driveLetter(IntPtr config);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr OpticalDiscDeviceConfig_volumeLabel(IntPtr config);

        public static string OpticalDiscDeviceConfig_volumeLabel_helper(IntPtr config)
        {
            return Util.GetStringFromNative(OpticalDiscDeviceConfig_volumeLabel(config));
        }

        /// <summary>
        /// The label is written in the same byte-array form used for every string argument.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void OpticalDiscDeviceConfig_setVolumeLabel(IntPtr config, byte[] volumeLabel);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr OpticalDiscDeviceConfig_deviceHandle(IntPtr config);
    }
}
