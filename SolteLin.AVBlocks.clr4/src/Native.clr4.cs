/*
 * Declares the flat C exports that the clr4 wrapper calls for hardware-codec configuration and
 * discovery, transcoder input-change notification, pushing and pulling samples through a
 * media-info object, sample flags and buffer sizing, and video stream-info parameters. Native
 * objects appear only as opaque IntPtr handles, passed back as the first argument of the calls
 * that act on them. Hardware is reached by walking from a hardware handle to a device list, then
 * to devices, codec lists and codecs. Every import here is cdecl and binds to the Lib library name
 * used by the rest of the partial Native class.
 */
using System;
using System.Runtime.InteropServices;

namespace SolteLin.AVBlocks
{
    // P/Invoke declarations that only the clr4 wrapper calls; the shared ones are in clr2's Native.cs.
    internal static partial class Native
    {
        #region callbacks

        /// <summary>
        /// Marked cdecl so the function pointer built from this delegate uses the same convention
        /// as the imports below. The delegate instance given to Transcoder_setInputChangeCallback
        /// must stay referenced from managed code for as long as native code may call it, because
        /// the marshaler does not keep it alive.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void TranscoderInputChangeCallback(int inputIndex, IntPtr callbackParam);

        #endregion

        #region hardware config

        /// <summary>
        /// The HwConfig getters and setters come in pairs, one pair per hardware API. bool results
        /// and arguments use the marshaler's default four-byte BOOL form, so any nonzero native
        /// value reads as true.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool HwConfigIntelMedia();

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void HwConfigSetIntelMedia(bool enable);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool HwConfigNvenc();

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void HwConfigSetNvenc(bool enable);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool HwConfigAmdOpenVideo();

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void HwConfigSetAmdOpenVideo(bool enable);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool HwConfigAmdMft();

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void HwConfigSetAmdMft(bool enable);

        /// <summary>
        /// Takes no handle, like the getter/setter pairs above, so these calls act on configuration
        /// held inside the library rather than on an object.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void HwConfigResetDefault();

        #endregion

        #region Hardware

        /// <summary>
        /// The returned handle starts the lookup chain: Hardware_devices gives a list handle,
        /// HwDeviceList_at gives a device handle, HwDevice_codecs gives a codec list, and
        /// HwCodecList_at gives a codec handle. The index passed to each *_at call is bounded by
        /// the matching *_count.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr AVBlocksCreateHardware();

        /// <summary>
        /// HwVendor crosses as its underlying int, so None, Intel and Nvidia reach native code as
        /// 0, 1 and 2.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void Hardware_refresh(IntPtr hardware, HwVendor vendor);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr Hardware_devices(IntPtr hardware);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int HwDeviceList_count(IntPtr list);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr HwDeviceList_at(IntPtr list, int index);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr HwDevice_name(IntPtr device);

        /// <summary>
        /// Decodes the name as UTF-8 through Util.GetStringFromNativeUtf8, unlike the UTF-16
        /// strings of the Burner API. The raw name export stays private, so callers get a managed
        /// string rather than the pointer.
        /// </summary>
        internal static string HwDevice_nameString(IntPtr device)
        {
            return Util.GetStringFromNativeUtf8(HwDevice_name(device));
        }

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern long HwDevice_ID(IntPtr device);

        /// <summary>
        /// Vendor, engine, codec type and api come back as plain int. They line up with HwVendor,
        /// HwEngine, HwCodecType and HwApi, where 0 is None in each enum.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int HwDevice_vendor(IntPtr device);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr HwDevice_codecs(IntPtr device);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int HwCodecList_count(IntPtr list);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr HwCodecList_at(IntPtr list, int index);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr HwCodec_name(IntPtr codec);

        internal static string HwCodec_nameString(IntPtr codec)
        {
            return Util.GetStringFromNativeUtf8(HwCodec_name(codec));
        }

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int HwCodec_engine(IntPtr codec);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int HwCodec_codecType(IntPtr codec);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int HwCodec_api(IntPtr codec);

        #endregion

        #region Transcoder

        /// <summary>
        /// callbackParam is an opaque value. The callback's own callbackParam parameter is the slot
        /// that carries it back.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void Transcoder_setInputChangeCallback(IntPtr transcoder, TranscoderInputChangeCallback callback, IntPtr callbackParam);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool Transcoder_endOfStream(IntPtr transcoder, int inputIndex);

        #endregion

        #region MediaInfo

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr MediaInfo_inputs(IntPtr mediaInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr MediaInfo_outputs(IntPtr mediaInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool MediaInfo_open(IntPtr mediaInfo);

        /// <summary>
        /// EntryPoint binds this managed name to the export MediaInfo_pushSample. Renaming the
        /// managed method therefore does not change which symbol is looked up.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl, EntryPoint = "MediaInfo_pushSample")]
        internal static extern bool MediaInfo_push(IntPtr mediaInfo, int inputIndex, IntPtr sample);

        /// <summary>
        /// The out parameter marshals as a pointer, and the native call writes the chosen output
        /// index through it. sample is a handle supplied by the caller.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool MediaInfo_pull(IntPtr mediaInfo, out int outputIndex, IntPtr sample);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaInfo_close(IntPtr mediaInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool MediaInfo_flush(IntPtr mediaInfo);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern bool MediaInfo_endOfStream(IntPtr mediaInfo, int inputIndex);

        #endregion

        #region MediaSample

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaSample_setFlags(IntPtr sample, int flags);

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void MediaSample_setPictureType(IntPtr sample, int pictureType);

        /// <summary>
        /// The native side computes the byte size a video buffer needs for the given width, height
        /// and colour format. colorFormat is passed as a raw int.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int MediaSample_videoBufferSizeInBytes(IntPtr sample, int frameWidth, int frameHeight, int colorFormat);

        #endregion

        #region parameters

        /// <summary>
        /// Creates an empty parameter object. Its stream info is then set from an existing
        /// stream-info handle through VideoStreamInfoParameter_setVideoStreamInfo.
        /// </summary>
        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr AVBlocksCreateVideoStreamInfoParameter();

        [DllImport(Lib, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void VideoStreamInfoParameter_setVideoStreamInfo(IntPtr parameter, IntPtr streamInfo);

        #endregion
    }
}
