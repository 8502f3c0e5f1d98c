/*
 * Describes a stream whose media type is Data, and writes its fields into a native stream info
 * handle only when that handle is also of type Data.
 */
namespace SolteLin.AVBlocks
{
    public class DataStreamInfo : StreamInfo
    {
        public DataStreamInfo()
            : base()
        {
            this.mediaType = MediaType.Data;
        }

        internal override bool CopyToNative(System.IntPtr nativesi)
        {
            if (System.IntPtr.Zero == nativesi)
                return false;

            MediaType mediaType = Native.StreamInfo_mediaType(nativesi);

            // If the native handle has another media type, nothing is written and false is
            // returned, so a failed copy is easy to detect.
            if (MediaType.Data != mediaType)
                return false;

            Native.StreamInfo_setDuration(nativesi, duration);
            Native.StreamInfo_setID(nativesi, id);
            Native.StreamInfo_setProgramNumber(nativesi, program);
            Native.StreamInfo_setStreamType(nativesi, streamType);
            Native.StreamInfo_setStreamSubType(nativesi, streamSubType);
            Native.StreamInfo_setBitrate(nativesi, bitrate);
            Native.StreamInfo_setBitrateMode(nativesi, bitrateMode);

            return true;
        }
    }
}
