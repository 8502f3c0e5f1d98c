/*
 * Holds the fields common to every media stream description and moves them between managed objects
 * and native stream info handles. FromNative picks a subclass through Create from the native media
 * type, then fills it through the virtual CopyFromNative. ToNative creates a native object
 * matching MediaType and fills it through the virtual CopyToNative, so subclasses extend both
 * copies. Public setters and Reset throw NotSupportedException while Immutable is set, and Clone
 * returns a writable copy.
 */
using System;

namespace SolteLin.AVBlocks
{
    /// <summary>
    /// Stream information base class
    /// </summary>
    public class StreamInfo : System.ICloneable, IImmutable
    {
        //
        // Constructors
        //
        internal StreamInfo() { }
        
        
        //
        // AVBlocks Native implementation
        // 

        internal virtual bool CopyFromNative(IntPtr nativeSi)
        {
            if (IntPtr.Zero == nativeSi)
                return false;

            // The media type is read as well, overwriting what a subclass constructor set. A
            // DataStreamInfo created for a Text stream therefore ends up with MediaType Text.
            // Fields are written directly, so this also works on an immutable object.
            this.mediaType = Native.StreamInfo_mediaType(nativeSi);

            this.duration = Native.StreamInfo_duration(nativeSi);
            this.id = Native.StreamInfo_ID(nativeSi);
            this.program = Native.StreamInfo_programNumber(nativeSi);
            this.streamType = Native.StreamInfo_streamType(nativeSi);
            this.streamSubType = Native.StreamInfo_streamSubType(nativeSi);
            this.bitrate = Native.StreamInfo_bitrate(nativeSi);
            this.bitrateMode = Native.StreamInfo_bitrateMode(nativeSi);
            
            return true;
        }

        internal virtual bool CopyToNative(IntPtr nativeSi)
        {
            if (IntPtr.Zero == nativeSi)
                return false;

            MediaType mt = Native.StreamInfo_mediaType(nativeSi);

            // The base copy refuses audio and video native objects and accepts every other media
            // type.
            if ( (MediaType.Video == mt) || (MediaType.Audio == mt) )
               return false;

            // Bitrate and bitrate mode are not written here; DataStreamInfo's override adds them.
            Native.StreamInfo_setDuration(nativeSi, this.duration);
            Native.StreamInfo_setID(nativeSi, this.id);
            Native.StreamInfo_setProgramNumber(nativeSi, this.program);
            Native.StreamInfo_setStreamType(nativeSi, this.streamType);
            Native.StreamInfo_setStreamSubType(nativeSi, this.streamSubType);
            return true;
        }
        
        //
        // ICloneable impl
        //
        /// <returns>a writable copy of this object</returns>
        public virtual object Clone()
        {
            // Every field is a value type, so the memberwise copy shares no state with the
            // original. Immutable is copied along with the rest and then cleared so that the
            // setters work.
            var cpy = this.MemberwiseClone() as StreamInfo;
            cpy.Immutable = false;
            return cpy;
        }

        /// <summary>
        /// Indicates whether this object is read-only
        /// </summary>
        public virtual bool Immutable { get; protected set; }
        /// <summary>
        /// The explicit interface member gives IImmutable holders a public setter, while the class
        /// property's setter stays protected.
        /// </summary>
        bool IImmutable.Immutable { get => Immutable; set => Immutable = value; }

        //
        // Factory methods
        //
        internal static StreamInfo Create(MediaType mediaType)
        {
            // Text and Data both map to DataStreamInfo, and any other unrecognized type gets a
            // plain StreamInfo.
            switch (mediaType)
            {
                case MediaType.Audio:
                    return new AudioStreamInfo();
                case MediaType.Video:
                    return new VideoStreamInfo();
                case MediaType.Text:
                case MediaType.Data:
                    return new DataStreamInfo();
                default:
                    return new StreamInfo();
            }
        }

        /// <returns>a new StreamInfo if succeed or null if fail</returns>
        internal static StreamInfo FromNative(IntPtr nativeSi)
        {
            if (IntPtr.Zero == nativeSi)
                return null;

            // Create never returns null, so null comes back only when CopyFromNative reports
            // failure.
            var info = StreamInfo.Create(Native.StreamInfo_mediaType(nativeSi));
            if (info.CopyFromNative(nativeSi))
                return info;

            return null;
        }

        internal IntPtr ToNative()
        {
            IntPtr nativeSi = IntPtr.Zero;

            // For media types other than these four, nativeSi stays zero. CopyToNative then
            // returns false at once, and ToNative returns IntPtr.Zero. Callers such as
            // ToNativeParamList release a non-zero handle after use.
            switch (MediaType)
            {
                case MediaType.Audio:
                    nativeSi = Native.AVBlocksCreateAudioStreamInfo();
                    break;
                case MediaType.Video:
                    nativeSi = Native.AVBlocksCreateVideoStreamInfo();
                    break;
                case MediaType.Text:
                case MediaType.Data:
                    nativeSi = Native.AVBlocksCreateDataStreamInfo();
                    break;
            }

            // Dispatches to the subclass override, so a VideoStreamInfo fills its own fields.
            CopyToNative(nativeSi);
            return nativeSi;
        }

        //
        // StreamInfo properties
        //

        /// <summary>
        /// Stream Media Type
        /// </summary>
        public MediaType MediaType { get { return this.mediaType; } internal set {mediaType = value;} }
        /// <summary>
        /// Stream Type
        /// </summary>
        public StreamType StreamType { get { return this.streamType; } set { if (Immutable) { throw new System.NotSupportedException(ErrorMessage.ObjectImmutable); } streamType = value; } }
        /// <summary>
        /// Stream Sub Type, e.g. AVC/YUV420/YV12
        /// </summary>
        public StreamSubType StreamSubType { get { return this.streamSubType; } set { if (Immutable) { throw new System.NotSupportedException(ErrorMessage.ObjectImmutable); } streamSubType = value; } }
        /// <summary>
        /// Unknown or Zero duration means an open-ended stream
        /// For an even-sized container stream (AScribe) it will be an equal to 'Session' Length
        /// </summary>
        public double Duration { get { return this.duration; } set { if (Immutable) { throw new System.NotSupportedException(ErrorMessage.ObjectImmutable); } duration = value; } }
        /// <summary>
        /// Stream ID
        /// </summary>
        public int ID { get { return this.id; } set { if (Immutable) { throw new System.NotSupportedException(ErrorMessage.ObjectImmutable); } id = value; } }
        /// <summary>
        /// Stream Program Number (in MPEG2 TS)
        /// and Format Context index (in FFmpeg-base filters)
        /// </summary>
        public int ProgramNumber { get { return this.program; } set { if (Immutable) { throw new System.NotSupportedException(ErrorMessage.ObjectImmutable); } program = value; } }
        
        /// <summary>
        /// Bitrate of the stream in bits-per-second
        /// </summary>
        public int Bitrate { get { return bitrate; } set { 
        // Each setter checks Immutable before assigning, so a read-only object keeps its values.
        if (Immutable)
                    throw new System.NotSupportedException(ErrorMessage.ObjectImmutable);
                bitrate = value;
            } }
        /// <summary>
        /// Bitrate mode relevant for media out streams
        /// </summary>
        public BitrateMode BitrateMode { get { return bitrateMode; } set {
                if (Immutable)
                {
                    throw new System.NotSupportedException(ErrorMessage.ObjectImmutable);
                }
                bitrateMode = value;
            } }

        public virtual void Reset()
        {
            // Every field except mediaType is cleared to Unknown or zero, so the stream keeps its
            // audio, video or data kind.
            if (Immutable) { throw new System.NotSupportedException(ErrorMessage.ObjectImmutable); }
            streamType = StreamType.Unknown;
            streamSubType = StreamSubType.Unknown;
            duration = 0;
            id = 0;
            program = 0;
            bitrate = 0;
            bitrateMode = BitrateMode.Unknown;
        }
        //
        // Members
        //
        internal MediaType        mediaType;
        /// <summary>
        /// These fields are internal so that the native copies and subclasses can write them
        /// directly, without going through the Immutable checks.
        /// </summary>
        internal StreamType       streamType;
        internal StreamSubType    streamSubType;
        internal double           duration;
        internal int              id;
        internal int              program;
        internal int              bitrate;
        internal BitrateMode      bitrateMode;
    };
}
