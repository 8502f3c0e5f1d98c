/*
 * Describes a data stream and copies it into a native data stream object. The constructor sets the
 * media type to Data. CopyToNative writes the shared fields, including bitrate and bitrate mode,
 * only when the native object is itself a Data stream.
 */
using System;

namespace SolteLin.AVBlocks
{
    /// <summary>
    /// Data stream information class
    /// </summary>
    public class DataStreamInfo : StreamInfo
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public DataStreamInfo() : base()
        {
            this.mediaType = MediaType.Data;
        }

        //
        // AVBlocks Native implementation
        // 
        internal override bool CopyToNative(IntPtr nativesi)
        {
            if (IntPtr.Zero == nativesi)
                return false;

            // Text and any other native type are refused with false, so nothing gets written to
            // them.
            if (MediaType.Data != Native.StreamInfo_mediaType(nativesi))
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
