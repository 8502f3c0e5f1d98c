/*
 * Holds a video stream's properties as plain managed fields and copies them to or from a native
 * stream-info handle. CopyToNative writes each video field and the fields inherited from
 * StreamInfo through Native setters, and CopyFromNative reads the same set back through the
 * matching getters. Both refuse a zero handle, or one whose native media type is not Video, and
 * return false without touching either side. Reset clears the base fields first and then the
 * video-specific ones.
 */
using System;

namespace SolteLin.AVBlocks
{
    public class VideoStreamInfo : StreamInfo
    {
        private int frameWidth;
        private int frameHeight;
        private int displayRatioHeight;
        private int displayRatioWidth;
        private double frameRate;
        private ColorFormat colorFormat;
        /// <summary>
        /// scanType and frameBottomUp carry no access modifier, so they are private like the fields
        /// above.
        /// </summary>
        ScanType scanType;
        bool frameBottomUp;

        public VideoStreamInfo()
        {
            // The media type is fixed to Video at construction, and both copy methods require the
            // native side to report the same value.
            this.mediaType = MediaType.Video;
        }

        public int FrameWidth
        {
            get { return this.frameWidth; }
            set { this.frameWidth = value; }
        }

        public int FrameHeight
        {
            get { return this.frameHeight; }
            set { this.frameHeight = value; }
        }

        public int DisplayRatioHeight
        {
            get { return this.displayRatioHeight; }
            set { this.displayRatioHeight = value; }
        }

        public int DisplayRatioWidth
        {
            get { return this.displayRatioWidth; }
            set { this.displayRatioWidth = value; }
        }

        public double FrameRate
        {
            get { return this.frameRate; }
            set { this.frameRate = value; }
        }

        public ColorFormat ColorFormat
        {
            get { return this.colorFormat; }
            set { this.colorFormat = value; }
        }


        public ScanType ScanType
        {
            get { return this.scanType; }
            set { this.scanType = value; }
        }

        public bool FrameBottomUp
        {
            get { return this.frameBottomUp; }
            set { this.frameBottomUp = value; }
        }

        internal override bool CopyToNative(IntPtr nativeVsi)
        {
            if (IntPtr.Zero == nativeVsi)
                return false;

            // The native media type is checked before any write, so video setters are applied only
            // to a native object reporting Video. On a mismatch nothing is written.
            if (MediaType.Video != Native.StreamInfo_mediaType(nativeVsi))
                return false;

            Native.VideoStreamInfo_setFrameWidth(nativeVsi, this.frameWidth);
            Native.VideoStreamInfo_setFrameHeight(nativeVsi, this.frameHeight);
            Native.VideoStreamInfo_setDisplayRatioWidth(nativeVsi, this.displayRatioWidth);
            Native.VideoStreamInfo_setDisplayRatioHeight(nativeVsi, this.displayRatioHeight);
            Native.VideoStreamInfo_setFrameRate(nativeVsi, this.frameRate);
            Native.VideoStreamInfo_setColorFormat(nativeVsi, this.colorFormat);
            Native.VideoStreamInfo_setScanType(nativeVsi, this.scanType);
            Native.VideoStreamInfo_setFrameBottomUp(nativeVsi, this.frameBottomUp);

            // Inherited from StreamInfo
            Native.StreamInfo_setDuration(nativeVsi, this.duration);
            // The inherited values are pushed too, so a true return means duration, ID, program,
            // stream type, subtype, bitrate and bitrate mode were all sent along with the video
            // fields.
            Native.StreamInfo_setID(nativeVsi, this.id);
            Native.StreamInfo_setProgramNumber(nativeVsi, this.program);
            Native.StreamInfo_setStreamType(nativeVsi, this.streamType);
            Native.StreamInfo_setStreamSubType(nativeVsi, this.streamSubType);
            Native.StreamInfo_setBitrate(nativeVsi, this.bitrate);
            Native.StreamInfo_setBitrateMode(nativeVsi, this.bitrateMode);

            // A true result only means the handle passed both checks; the Native setters return
            // nothing that is examined.
            return true;
        }

        internal override bool CopyFromNative(IntPtr nativeVsi)
        {
            if (IntPtr.Zero == nativeVsi)
                return false;

            // Uses the same guard as CopyToNative: a zero or non-video handle leaves every managed
            // field unchanged and returns false.
            if (MediaType.Video != Native.StreamInfo_mediaType(nativeVsi))
                return false;

            this.frameWidth = Native.VideoStreamInfo_frameWidth(nativeVsi);
            this.frameHeight = Native.VideoStreamInfo_frameHeight(nativeVsi);
            this.displayRatioWidth = Native.VideoStreamInfo_displayRatioWidth(nativeVsi);
            this.displayRatioHeight = Native.VideoStreamInfo_displayRatioHeight(nativeVsi);
            this.frameRate = Native.VideoStreamInfo_frameRate(nativeVsi);
            this.colorFormat = Native.VideoStreamInfo_colorFormat(nativeVsi);
            this.scanType = Native.VideoStreamInfo_scanType(nativeVsi);
            this.frameBottomUp = Native.VideoStreamInfo_frameBottomUp(nativeVsi);

            //Inherited from StreamInfo
            this.duration = Native.StreamInfo_duration(nativeVsi);
            // The base-class fields are read here as well, so duration, ID, program, stream type,
            // subtype, bitrate and bitrate mode also come from the native object.
            this.id = Native.StreamInfo_ID(nativeVsi);
            this.program = Native.StreamInfo_programNumber(nativeVsi);
            this.streamType = Native.StreamInfo_streamType(nativeVsi);
            this.streamSubType = Native.StreamInfo_streamSubType(nativeVsi);
            this.bitrate = Native.StreamInfo_bitrate(nativeVsi);
            this.bitrateMode = Native.StreamInfo_bitrateMode(nativeVsi);

            return true;
        }

        public override void Reset()
        {
            // The base fields are cleared first. The video fields then return to zero, false, and
            // the Unknown members of ColorFormat and ScanType.
            base.Reset();

            this.frameWidth = 0;
            this.frameHeight = 0;
            this.displayRatioWidth = 0;
            this.displayRatioHeight = 0;
            this.frameRate = 0.0;
            this.colorFormat = ColorFormat.Unknown;
            this.scanType = ScanType.Unknown;
            this.frameBottomUp = false;
        }
    }
}
