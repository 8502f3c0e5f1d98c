/*
 * Declares the managed signatures through which the wrapper calls a native media library. Factory
 * functions return opaque IntPtr handles, and flat getter and setter functions take such a handle
 * as their first argument. Callback delegate types and a sequential struct of stream delegates let
 * the native side call back into managed code. List-like objects are walked with a count function
 * and an index function, and private string getters are reachable only through wrappers that
 * decode the returned pointer at once. The class holds no state beyond the library name, so
 * callers own every handle and must keep every delegate they register alive.
 */
using System;
using System.Runtime.InteropServices;

namespace SolteLin.AVBlocks
{
    // P/Invoke declarations of the AVBlocks core library, shared by the clr2 and clr4 builds
    // (Native.clr4.cs holds what only the clr4 wrapper calls).
    // Strings go in as UTF-8 with a terminator; string getters return a pointer owned by the
    // native object, turned into a string by the ...String/..._helper members.
    internal static partial class Native
    {
        /// <summary>
        /// Library name used by every DllImport in this class. It has no extension or platform
        /// prefix, so the runtime's loader adds the platform's usual ones when it searches for the
        /// file. Changing it changes the binary that every import below binds to.
        /// </summary>
        internal const string Lib = "SolteLinAVBlocksNative";

        /// <summary>
        /// Mirrors the integer returned by Parameter_type. Without explicit values the members are
        /// numbered in order: Int = 0, Float = 1, String = 2, MediaBuffer = 3, VideoStreamInfo = 4.
        /// Reordering or inserting a member shifts these numbers and misreads every parameter type,
        /// so the order must stay in step with the native numbering.
        /// </summary>
        internal enum NativeParameterType
        {
            Int,
            Float,
            String,
            MediaBuffer,
            /// <summary>
            /// Value 4. No factory below creates a parameter of this kind, but Parameter_type can
            /// still return it.
            /// </summary>
            VideoStreamInfo
        }

        #region callbacks

        /// <summary>
        /// The Cdecl attribute makes the function pointer that the runtime builds for this delegate
        /// use the same convention as the imports. The native side holds only that pointer, which
        /// the garbage collector cannot see. The delegate instance must therefore stay referenced
        /// from managed code for as long as it is registered; otherwise a collected delegate leaves
        /// a dangling pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void TranscoderProgressCallback(double currentTime, double totalTime, IntPtr callbackParam);

        /// <summary>
        /// The bool return has no MarshalAs attribute, so it crosses as a 4-byte integer: 0 for
        /// false and 1 for true. That width has to agree with what the native caller reads.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate bool TranscoderContinueCallback(double currentTime, IntPtr callbackParam);

        /// <summary>
        /// TranscoderStatus crosses as its underlying integer. A number the managed enum does not
        /// name still arrives as that numeric value and raises no error.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void TranscoderStatusCallback(TranscoderStatus status, IntPtr callbackParam);

        /// <summary>
        /// Every stream delegate receives an IntPtr context of the same type as the Context field
        /// of StreamCallback. None of them takes any other identity, so the context is the only way
        /// to reach managed stream state. A GCHandle converted with GCHandle.ToIntPtr is one way to
        /// fill it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate bool StreamOpenCallback(IntPtr context);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void StreamCloseCallback(IntPtr context);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate bool StreamIsOpenCallback(IntPtr context);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate bool StreamCanReadCallback(IntPtr context);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate bool StreamCanWriteCallback(IntPtr context);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate bool StreamCanSeekCallback(IntPtr context);

        /// <summary>
        /// The handler writes at most bufferSize bytes at buffer and reports the count through
        /// totalRead. That argument is passed by reference so the native caller sees the update.
        /// For example, a handler that copies 1000 bytes into a 4096-byte buffer sets totalRead to
        /// 1000. Writing past bufferSize overruns native memory.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate bool StreamReadCallback(IntPtr buffer, int bufferSize, ref int totalRead, IntPtr context);

        /// <summary>
        /// The handler receives dataSize bytes at buffer. The pointer is known valid only during
        /// the call, so a handler copies what it needs, for example with Marshal.Copy into a byte
        /// array of length dataSize, before it returns.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate bool StreamWriteCallback(IntPtr buffer, int dataSize, IntPtr context);

        /// <summary>
        /// Size and Position return 64-bit values, so lengths beyond int.MaxValue (2,147,483,647)
        /// fit without overflow.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate long StreamSizeCallback(IntPtr context);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate long StreamPositionCallback(IntPtr context);

        /// <summary>
        /// Seek takes a 64-bit position. Like the other bool callbacks, it answers as a 4-byte
        /// integer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate bool StreamSeekCallback(long position, IntPtr context);

        /// <summary>
        /// Sequential layout keeps the fields in declared order: Context first, then the eleven
        /// function pointers from Open to Seek. That order must match the native structure, so
        /// moving, adding or dropping a field shifts every later slot. The type is a class, so
        /// passing it to the setStreamCallback imports sends a pointer to the laid-out fields. Each
        /// delegate field is marshalled as a function pointer, and the object must stay referenced
        /// while the native side may call back.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal class StreamCallback
        {
            /// <summary>
            /// Opaque value that is never interpreted here. It has the same type as the context
            /// argument of every stream delegate above.
            /// </summary>
            public IntPtr Context;
            /// <summary>
            /// A delegate field left null is marshalled as a null function pointer.
            /// </summary>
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

        #endregion

        #region library

        /// <summary>
        /// The return crosses as a 4-byte integer, and any nonzero native result reads as true.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool AVBlocksInitialize();

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void AVBlocksShutdown();

        /// <summary>
        /// The license is passed as a raw byte array, pinned for the call. No length travels with
        /// it, so the bytes must end with a terminating zero byte, for example
        /// Encoding.UTF8.GetBytes(text + "\0"). The int result is returned as is.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AVBlocksSetLicense(byte[] license);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AVBlocksLicenseStatus();

        /// <summary>
        /// Both arrays follow the same convention: each needs its own terminating zero byte,
        /// because no length is passed. A null array goes across as a null pointer.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool AVBlocksIsLicensed(byte[] product, byte[] feature);

        /// <summary>
        /// Private, so the raw pointer owned by the native object never leaves this class. Callers
        /// use the string wrapper below instead.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr AVBlocksGetDescription();

        /// <summary>
        /// Fetches the pointer and decodes it in one expression, so no other native call runs on
        /// this thread between the two steps. Keeping the IntPtr to decode later would read memory
        /// that the native object controls.
        /// </summary>
        internal static string AVBlocksGetDescriptionString()
        {
            return Util.GetStringFromNativeUtf8(AVBlocksGetDescription());
        }

        /// <summary>
        /// The three version parts come back as separate ints, each from its own call.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AVBlocksGetMajorVersion();

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AVBlocksGetMinorVersion();

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AVBlocksGetPatchVersion();

        /// <summary>
        /// Both functions take a handle by value and return nothing, so no resulting count is
        /// visible from managed code.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void Reference_retain(IntPtr obj);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void Reference_release(IntPtr obj);

        #endregion

        #region factories

        /// <summary>
        /// Factories return a new handle as an IntPtr with no error code beside it. A caller can
        /// only compare the result with IntPtr.Zero before passing it on.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr AVBlocksCreateTranscoder();

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr AVBlocksCreateMediaInfo();

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr AVBlocksCreateMediaSocket();

        /// <summary>
        /// A null preset is marshalled as a null pointer. Because the encoding is UTF-8, non-ASCII
        /// characters in a preset name keep their value.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr AVBlocksCreateMediaSocketFromPreset([MarshalAs(UnmanagedType.LPUTF8Str)] string preset);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr AVBlocksCreateMediaPin();

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr AVBlocksCreateMediaSample();

        /// <summary>
        /// capacity is a 32-bit int, which caps a buffer created here at int.MaxValue bytes. A
        /// negative value passes through without any check.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr AVBlocksCreateMediaBuffer(int capacity);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr AVBlocksCreateAudioStreamInfo();

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr AVBlocksCreateVideoStreamInfo();

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr AVBlocksCreateDataStreamInfo();

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr AVBlocksCreateMetadata();

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr AVBlocksCreateMetaAttribute();

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr AVBlocksCreateMetaPicture();

        /// <summary>
        /// The four parameter factories that follow correspond to the NativeParameterType members
        /// Int, Float, String and MediaBuffer. The value functions further down differ by kind, so
        /// a handle from one factory belongs with the functions of its own kind.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr AVBlocksCreateParameterList();

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr AVBlocksCreateIntParameter();

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr AVBlocksCreateFloatParameter();

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr AVBlocksCreateStringParameter();

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr AVBlocksCreateMediaBufferParameter();

        #endregion

        #region Transcoder

        /// <summary>
        /// Registers a delegate together with an opaque IntPtr. The delegate types also take an
        /// IntPtr callbackParam, which lets a caller route calls back to a managed object, for
        /// example with GCHandle.ToIntPtr. This call does not keep the delegate reachable after it
        /// returns, so the caller must store it in a field.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void Transcoder_setProgressCallback(IntPtr transcoder, TranscoderProgressCallback callback, IntPtr callbackParam);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void Transcoder_setContinueCallback(IntPtr transcoder, TranscoderContinueCallback callback, IntPtr callbackParam);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void Transcoder_setStatusCallback(IntPtr transcoder, TranscoderStatusCallback callback, IntPtr callbackParam);

        /// <summary>
        /// Getter and setter pair. The bool crosses as a 4-byte integer in both directions.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool Transcoder_autoConnect(IntPtr transcoder);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void Transcoder_setAutoConnect(IntPtr transcoder, bool autoConnect);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool Transcoder_allowDemoMode(IntPtr transcoder);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void Transcoder_setAllowDemoMode(IntPtr transcoder, bool allowDemoMode);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr Transcoder_inputs(IntPtr transcoder);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr Transcoder_outputs(IntPtr transcoder);

        /// <summary>
        /// Each of these returns a bool as a 4-byte integer. Transcoder_error returns an IntPtr of
        /// the same kind that the ErrorInfo functions at the end of this class take.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool Transcoder_open(IntPtr transcoder);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool Transcoder_run(IntPtr transcoder);

        /// <summary>
        /// push takes an input number together with a sample handle. The sample is passed by
        /// handle, so the native side reads it without any managed copy of its fields.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool Transcoder_push(IntPtr transcoder, int inputIndex, IntPtr sample);

        /// <summary>
        /// outputIndex is an out parameter: the runtime passes the address of an int and the native
        /// side writes into it. Its value is only meaningful after the call returns.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool Transcoder_pull(IntPtr transcoder, out int outputIndex, IntPtr sample);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void Transcoder_close(IntPtr transcoder);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool Transcoder_flush(IntPtr transcoder);

        /// <summary>
        /// Takes the same kind of input number as Transcoder_push.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool Transcoder_stop(IntPtr transcoder, int inputIndex);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr Transcoder_error(IntPtr transcoder);

        #endregion

        #region MediaInfo

        /// <summary>
        /// Enum results cross as their underlying integer with no range check. A value the managed
        /// enum does not name comes through as a bare number, and Enum.IsDefined can test for that.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern StreamType MediaInfo_streamType(IntPtr mediaInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaInfo_setStreamType(IntPtr mediaInfo, StreamType streamType);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern StreamSubType MediaInfo_streamSubType(IntPtr mediaInfo);

        /// <summary>
        /// A null file is marshalled as a null pointer.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaInfo_setInputFile(IntPtr mediaInfo, [MarshalAs(UnmanagedType.LPUTF8Str)] string file);

        /// <summary>
        /// Sends the StreamCallback as a pointer to its laid-out fields. The object, and every
        /// delegate in it, must stay referenced by the caller for as long as calls back may happen.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaInfo_setStreamCallback(IntPtr mediaInfo, StreamCallback callback);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool MediaInfo_load(IntPtr mediaInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr MediaInfo_streams(IntPtr mediaInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr MediaInfo_metadata(IntPtr mediaInfo);

        /// <summary>
        /// Takes a buffer handle such as the one AVBlocksCreateMediaBuffer returns. The bool result
        /// crosses as a 4-byte integer.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool MediaInfo_push(IntPtr mediaInfo, IntPtr buffer);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool MediaInfo_isReady(IntPtr mediaInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr MediaInfo_error(IntPtr mediaInfo);

        /// <summary>
        /// Stream entries are reached by count and then by index. For a count of 3,
        /// StreamInfoEnum_at is called with 0, 1 and 2.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int StreamInfoEnum_count(IntPtr streams);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr StreamInfoEnum_at(IntPtr streams, int index);

        #endregion

        #region MediaSocket, MediaPin

        /// <summary>
        /// Same count-and-index pattern as the stream enumeration, plus add and clear. The add and
        /// clear functions take handles and return nothing, so they report no failure.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MediaSocketList_count(IntPtr list);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr MediaSocketList_at(IntPtr list, int index);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaSocketList_add(IntPtr list, IntPtr socket);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaSocketList_clear(IntPtr list);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MediaSocket_file(IntPtr socket);

        /// <summary>
        /// Same fetch-and-decode wrapper as AVBlocksGetDescriptionString, applied to the private
        /// import above it.
        /// </summary>
        internal static string MediaSocket_fileString(IntPtr socket)
        {
            return Util.GetStringFromNativeUtf8(MediaSocket_file(socket));
        }

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaSocket_setFile(IntPtr socket, [MarshalAs(UnmanagedType.LPUTF8Str)] string file);

        /// <summary>
        /// Same StreamCallback rule as for MediaInfo: the object and its delegates must outlive
        /// every native call back made through it.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaSocket_setStreamCallback(IntPtr socket, StreamCallback callback);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern StreamType MediaSocket_streamType(IntPtr socket);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaSocket_setStreamType(IntPtr socket, StreamType streamType);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern StreamSubType MediaSocket_streamSubType(IntPtr socket);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaSocket_setStreamSubType(IntPtr socket, StreamSubType streamSubType);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr MediaSocket_params(IntPtr socket);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaSocket_setParams(IntPtr socket, IntPtr parameters);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr MediaSocket_pins(IntPtr socket);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr MediaSocket_metadata(IntPtr socket);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaSocket_setMetadata(IntPtr socket, IntPtr metadata);

        /// <summary>
        /// The time position is a double, so fractional seconds are kept.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern double MediaSocket_timePosition(IntPtr socket);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaSocket_setTimePosition(IntPtr socket, double timePosition);

        /// <summary>
        /// Pin lists follow the same count, index and add pattern as the socket lists.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MediaPinList_count(IntPtr list);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr MediaPinList_at(IntPtr list, int index);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaPinList_add(IntPtr list, IntPtr pin);

        /// <summary>
        /// The connection is a plain int with no enum type attached.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MediaPin_connection(IntPtr pin);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaPin_setConnection(IntPtr pin, int connection);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr MediaPin_params(IntPtr pin);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaPin_setParams(IntPtr pin, IntPtr parameters);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr MediaPin_streamInfo(IntPtr pin);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaPin_setStreamInfo(IntPtr pin, IntPtr streamInfo);

        #endregion

        #region StreamInfo

        /// <summary>
        /// The media type crosses as its enum's underlying integer, without a range check.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaType StreamInfo_mediaType(IntPtr streamInfo);

        /// <summary>
        /// Duration is a double, so fractional values pass through as they are.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern double StreamInfo_duration(IntPtr streamInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void StreamInfo_setDuration(IntPtr streamInfo, double duration);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int StreamInfo_ID(IntPtr streamInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void StreamInfo_setID(IntPtr streamInfo, int id);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int StreamInfo_programNumber(IntPtr streamInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void StreamInfo_setProgramNumber(IntPtr streamInfo, int programNumber);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern StreamType StreamInfo_streamType(IntPtr streamInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void StreamInfo_setStreamType(IntPtr streamInfo, StreamType streamType);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern StreamSubType StreamInfo_streamSubType(IntPtr streamInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void StreamInfo_setStreamSubType(IntPtr streamInfo, StreamSubType streamSubType);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int StreamInfo_bitrate(IntPtr streamInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void StreamInfo_setBitrate(IntPtr streamInfo, int bitrate);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern BitrateMode StreamInfo_bitrateMode(IntPtr streamInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void StreamInfo_setBitrateMode(IntPtr streamInfo, BitrateMode bitrateMode);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AudioStreamInfo_bitsPerSample(IntPtr streamInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void AudioStreamInfo_setBitsPerSample(IntPtr streamInfo, int bitsPerSample);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AudioStreamInfo_bytesPerFrame(IntPtr streamInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void AudioStreamInfo_setBytesPerFrame(IntPtr streamInfo, int bytesPerFrame);

        /// <summary>
        /// AudioChannelFlags arrives as a single integer that can hold several flags combined. Test
        /// individual members with &amp; or HasFlag.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern AudioChannelFlags AudioStreamInfo_channelLayout(IntPtr streamInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void AudioStreamInfo_setChannelLayout(IntPtr streamInfo, AudioChannelFlags channelLayout);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AudioStreamInfo_channels(IntPtr streamInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void AudioStreamInfo_setChannels(IntPtr streamInfo, int channels);

        /// <summary>
        /// PcmFlags crosses the same way as a combined integer.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern PcmFlags AudioStreamInfo_pcmFlags(IntPtr streamInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void AudioStreamInfo_setPcmFlags(IntPtr streamInfo, PcmFlags pcmFlags);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int AudioStreamInfo_sampleRate(IntPtr streamInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void AudioStreamInfo_setSampleRate(IntPtr streamInfo, int sampleRate);

        /// <summary>
        /// Frame width and height are separate ints, each read or set by its own call.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int VideoStreamInfo_frameWidth(IntPtr streamInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void VideoStreamInfo_setFrameWidth(IntPtr streamInfo, int frameWidth);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int VideoStreamInfo_frameHeight(IntPtr streamInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void VideoStreamInfo_setFrameHeight(IntPtr streamInfo, int frameHeight);

        /// <summary>
        /// The display ratio is two separate ints, so a 16:9 ratio is set as 16 and 9 in two calls.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int VideoStreamInfo_displayRatioWidth(IntPtr streamInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void VideoStreamInfo_setDisplayRatioWidth(IntPtr streamInfo, int displayRatioWidth);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int VideoStreamInfo_displayRatioHeight(IntPtr streamInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void VideoStreamInfo_setDisplayRatioHeight(IntPtr streamInfo, int displayRatioHeight);

        /// <summary>
        /// A double, so fractional rates such as 29.97 pass through, which an int could not carry.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern double VideoStreamInfo_frameRate(IntPtr streamInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void VideoStreamInfo_setFrameRate(IntPtr streamInfo, double frameRate);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern ColorFormat VideoStreamInfo_colorFormat(IntPtr streamInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void VideoStreamInfo_setColorFormat(IntPtr streamInfo, ColorFormat colorFormat);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern ScanType VideoStreamInfo_scanType(IntPtr streamInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void VideoStreamInfo_setScanType(IntPtr streamInfo, ScanType scanType);

        /// <summary>
        /// The bool crosses as a 4-byte integer.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool VideoStreamInfo_frameBottomUp(IntPtr streamInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void VideoStreamInfo_setFrameBottomUp(IntPtr streamInfo, bool frameBottomUp);

        #endregion

        #region MediaSample, MediaBuffer

        /// <summary>
        /// Start and end times are doubles, each with its own getter and setter.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern double MediaSample_startTime(IntPtr sample);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaSample_setStartTime(IntPtr sample, double startTime);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern double MediaSample_endTime(IntPtr sample);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaSample_setEndTime(IntPtr sample, double endTime);

        /// <summary>
        /// MediaSampleFlags can combine several flags into one integer, the same way as the audio
        /// flag enums.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern MediaSampleFlags MediaSample_flags(IntPtr sample);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaSample_setFlags(IntPtr sample, MediaSampleFlags flags);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern PictureType MediaSample_pictureType(IntPtr sample);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaSample_setPictureType(IntPtr sample, PictureType pictureType);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr MediaSample_buffer(IntPtr sample);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaSample_setBuffer(IntPtr sample, IntPtr buffer);

        /// <summary>
        /// Both return raw native addresses. Reading through them needs Marshal.Copy or unsafe
        /// code, and the amount read must stay within the sizes the buffer reports.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr MediaBuffer_start(IntPtr buffer);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr MediaBuffer_data(IntPtr buffer);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MediaBuffer_dataOffset(IntPtr buffer);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MediaBuffer_dataSize(IntPtr buffer);

        /// <summary>
        /// Offset and size are both ints. The bool result crosses as a 4-byte integer.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool MediaBuffer_setData(IntPtr buffer, int dataOffset, int dataSize);

        /// <summary>
        /// attach, alloc and append take their sizes as IntPtr, the pointer-sized integer: 4 bytes
        /// in a 32-bit process and 8 in a 64-bit one. This differs from the int sizes used
        /// elsewhere. Convert an int with new IntPtr(n); for example, new IntPtr(1024) stands for
        /// 1024 bytes.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool MediaBuffer_attach(IntPtr buffer, IntPtr data, IntPtr size, bool setData);

        /// <summary>
        /// Returns a raw address as an IntPtr, with no size beside it.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr MediaBuffer_detach(IntPtr buffer);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool MediaBuffer_alloc(IntPtr buffer, IntPtr size, bool keepData);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaBuffer_free(IntPtr buffer);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool MediaBuffer_external(IntPtr buffer);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MediaBuffer_capacity(IntPtr buffer);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MediaBuffer_freeLinearSpace(IntPtr buffer);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaBuffer_clear(IntPtr buffer);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaBuffer_normalize(IntPtr buffer);

        /// <summary>
        /// data is an IntPtr, which carries no pinning. A managed byte array must be pinned, with
        /// fixed or GCHandle.Alloc using GCHandleType.Pinned, for at least the length of the call.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool MediaBuffer_append(IntPtr buffer, IntPtr data, IntPtr size);

        /// <summary>
        /// Unlike append, this takes its size as a plain int.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaBuffer_remove(IntPtr buffer, int size);

        #endregion

        #region parameters

        /// <summary>
        /// Parameter lists use the same count, index and add pattern as the other lists.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int ParameterList_count(IntPtr list);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr ParameterList_at(IntPtr list, int index);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void ParameterList_add(IntPtr list, IntPtr parameter);

        /// <summary>
        /// The result decides which value function applies to the handle. For example, 1 maps to
        /// Float, and the value is then read with FloatParameter_value.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern NativeParameterType Parameter_type(IntPtr parameter);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr Parameter_name(IntPtr parameter);

        /// <summary>
        /// Same fetch-and-decode wrapper as the other private string getters.
        /// </summary>
        internal static string Parameter_name_helper(IntPtr parameter)
        {
            return Util.GetStringFromNativeUtf8(Parameter_name(parameter));
        }

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void Parameter_setName(IntPtr parameter, [MarshalAs(UnmanagedType.LPUTF8Str)] string name);

        /// <summary>
        /// Int parameters carry a 64-bit long, wider than the int used elsewhere. A value such as
        /// 3,000,000,000 survives here but would not survive a cast to int.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern long IntParameter_value(IntPtr parameter);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void IntParameter_setValue(IntPtr parameter, long value);

        /// <summary>
        /// Float parameters use a double in both directions.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern double FloatParameter_value(IntPtr parameter);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FloatParameter_setValue(IntPtr parameter, double value);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr StringParameter_value(IntPtr parameter);

        /// <summary>
        /// Same fetch-and-decode wrapper, applied to the string value.
        /// </summary>
        internal static string StringParameter_value_helper(IntPtr parameter)
        {
            return Util.GetStringFromNativeUtf8(StringParameter_value(parameter));
        }

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void StringParameter_setValue(IntPtr parameter, [MarshalAs(UnmanagedType.LPUTF8Str)] string value);

        /// <summary>
        /// Takes a buffer handle such as the one AVBlocksCreateMediaBuffer returns.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaBufferParameter_setBuffer(IntPtr parameter, IntPtr buffer);

        #endregion

        #region metadata

        /// <summary>
        /// Both functions return list handles, which are walked with the matching count and index
        /// functions below.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr Metadata_attributes(IntPtr metadata);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr Metadata_pictures(IntPtr metadata);

        /// <summary>
        /// Attribute lists follow the same count, index and add pattern.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MetaAttributeList_count(IntPtr list);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr MetaAttributeList_at(IntPtr list, int index);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MetaAttributeList_add(IntPtr list, IntPtr attribute);

        /// <summary>
        /// Picture lists follow the same count, index and add pattern.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MetaPictureList_count(IntPtr list);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr MetaPictureList_at(IntPtr list, int index);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MetaPictureList_add(IntPtr list, IntPtr picture);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MetaAttribute_name(IntPtr attribute);

        /// <summary>
        /// Name and value of an attribute each go through their own fetch-and-decode wrapper.
        /// </summary>
        internal static string MetaAttribute_nameString(IntPtr attribute)
        {
            return Util.GetStringFromNativeUtf8(MetaAttribute_name(attribute));
        }

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MetaAttribute_setName(IntPtr attribute, [MarshalAs(UnmanagedType.LPUTF8Str)] string name);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MetaAttribute_value(IntPtr attribute);

        internal static string MetaAttribute_valueString(IntPtr attribute)
        {
            return Util.GetStringFromNativeUtf8(MetaAttribute_value(attribute));
        }

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MetaAttribute_setValue(IntPtr attribute, [MarshalAs(UnmanagedType.LPUTF8Str)] string value);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MetaPicture_mimeType(IntPtr picture);

        /// <summary>
        /// The mime type and description of a picture use the same wrapper pattern.
        /// </summary>
        internal static string MetaPicture_mimeTypeString(IntPtr picture)
        {
            return Util.GetStringFromNativeUtf8(MetaPicture_mimeType(picture));
        }

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MetaPicture_setMimeType(IntPtr picture, [MarshalAs(UnmanagedType.LPUTF8Str)] string mimeType);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MetaPicture_description(IntPtr picture);

        internal static string MetaPicture_descriptionString(IntPtr picture)
        {
            return Util.GetStringFromNativeUtf8(MetaPicture_description(picture));
        }

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MetaPicture_setDescription(IntPtr picture, [MarshalAs(UnmanagedType.LPUTF8Str)] string description);

        /// <summary>
        /// The picture type crosses as its enum's underlying integer.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern MetaPictureType MetaPicture_pictureType(IntPtr picture);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MetaPicture_setPictureType(IntPtr picture, MetaPictureType pictureType);

        /// <summary>
        /// The size is an int, and the data comes back as a raw address from a separate call.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MetaPicture_dataSize(IntPtr picture);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr MetaPicture_data(IntPtr picture);

        /// <summary>
        /// The pointer and its length go in separately. A managed byte array must be pinned for the
        /// call, and dataSize must not exceed the array's length.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MetaPicture_setData(IntPtr picture, IntPtr data, int dataSize);

        #endregion

        #region ErrorInfo

        /// <summary>
        /// The code is a plain int. The facility crosses as its enum's underlying integer without a
        /// range check.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int ErrorInfo_code(IntPtr error);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern ErrorFacility ErrorInfo_facility(IntPtr error);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ErrorInfo_block(IntPtr error);

        /// <summary>
        /// The block, hint and message strings each use the same fetch-and-decode wrapper as the
        /// other private getters.
        /// </summary>
        internal static string ErrorInfo_blockString(IntPtr error)
        {
            return Util.GetStringFromNativeUtf8(ErrorInfo_block(error));
        }

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ErrorInfo_hint(IntPtr error);

        internal static string ErrorInfo_hintString(IntPtr error)
        {
            return Util.GetStringFromNativeUtf8(ErrorInfo_hint(error));
        }

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ErrorInfo_message(IntPtr error);

        internal static string ErrorInfo_messageString(IntPtr error)
        {
            return Util.GetStringFromNativeUtf8(ErrorInfo_message(error));
        }

        #endregion
    }
}
