/*
 * Describes one audio stream on top of the shared stream fields it inherits, and carries those
 * values to and from a native stream info handle. Every property setter throws
 * NotSupportedException once the object is Immutable. CopyToNative and CopyFromNative first
 * require a non-null handle whose native media type is Audio, then move each audio field and each
 * inherited stream field in one pass. Reset is guarded by the same Immutable check, clears the
 * base fields through base.Reset and then zeroes the audio fields.
 */
using System;

namespace SolteLin.AVBlocks
{
    /// <summary>
    /// Contains information about an audio stream.
    /// </summary>
    public class AudioStreamInfo : StreamInfo
    {
        /// <summary>
        /// Creates a new AudioStreamInfo instance.
        /// </summary>
        public AudioStreamInfo()
        {
            // Marks the instance as audio, which matches the Audio check both copy methods apply
            // to the native handle.
            this.mediaType = MediaType.Audio;
        }

        /// <summary>
        /// Backing field; CopyFromNative and Reset write it directly, skipping the setter's
        /// Immutable guard.
        /// </summary>
        PcmFlags pcmFlags;
        /// <summary>
        /// Gets or sets pcm flags.
        /// </summary>
        /// <remarks>This property is meaningfull only for raw PCM streams.</remarks>
        public PcmFlags PcmFlags
        {
            get { return pcmFlags; }
            set 
            {
                // The same guard appears in every setter here, so after the object is frozen, any
                // assignment throws instead of silently changing a value.
                if (Immutable)
                    throw new NotSupportedException(ErrorMessage.ObjectImmutable);

                pcmFlags = value;
            }
        }

        int channels;
        /// <summary>
        /// Gets or sets the number of channels.
        /// </summary>
        public int Channels
        {
            get { return channels; }
            set 
            {
                if (Immutable)
                    throw new NotSupportedException(ErrorMessage.ObjectImmutable);

                channels = value;
            }
        }

        AudioChannelFlags channelLayout;
        /// <summary>
        /// Gets or sets the channel layout.
        /// </summary>
        public AudioChannelFlags ChannelLayout
        {
            get { return channelLayout; }
            set
            {
                if (Immutable)
                    throw new NotSupportedException(ErrorMessage.ObjectImmutable);

                channelLayout = value;
            }
        }

        /// <summary>
        /// No range check is applied; any int, including zero or a negative number, is stored as
        /// given, and zero is what Reset leaves.
        /// </summary>
        int sampleRate;
        /// <summary>
        /// Gets or sets the sample rate in Hz.
        /// </summary>
        public int SampleRate
        {
            get { return sampleRate; }
            set
            {
                if (Immutable)
                    throw new NotSupportedException(ErrorMessage.ObjectImmutable);

                sampleRate = value;
            }
        }

        int bitsPerSample;
        /// <summary>
        /// Gets or sets the bits per sample property.
        /// </summary>
        public int BitsPerSample
        {
            get { return bitsPerSample; }
            set
            {
                if (Immutable)
                    throw new NotSupportedException(ErrorMessage.ObjectImmutable);

                bitsPerSample = value;
            }
        }

        /// <summary>
        /// Like the other numeric fields, this is copied to and from native code unchanged, with no
        /// derivation from channels or bit depth.
        /// </summary>
        int bytesPerFrame;
        /// <summary>
        /// Gets or sets the bytes per frame size.
        /// </summary>
        public int BytesPerFrame
        {
            get { return bytesPerFrame; }
            set
            {
                if (Immutable)
                    throw new NotSupportedException(ErrorMessage.ObjectImmutable);

                bytesPerFrame = value;
            }
        }

        internal override bool CopyToNative(IntPtr nativeAsi)
        {
            // A zero handle makes the method return false before any native call is made.
            if (IntPtr.Zero == nativeAsi)
                return false;

            // A native stream of any other media type is refused with false, so the audio setters
            // below are only invoked on an audio stream info and nothing is partly written.
            if (MediaType.Audio != Native.StreamInfo_mediaType(nativeAsi))
                return false;


            // Writes the audio fields from the backing fields, then the inherited stream fields,
            // so the native object receives the complete state of this instance.
            Native.AudioStreamInfo_setBitsPerSample(nativeAsi, bitsPerSample);
            Native.AudioStreamInfo_setBytesPerFrame(nativeAsi, bytesPerFrame);
            Native.AudioStreamInfo_setChannelLayout(nativeAsi, channelLayout);
            Native.AudioStreamInfo_setChannels(nativeAsi, channels);
            Native.AudioStreamInfo_setPcmFlags(nativeAsi, pcmFlags);
            Native.AudioStreamInfo_setSampleRate(nativeAsi, sampleRate);

            Native.StreamInfo_setDuration(nativeAsi, duration);
            Native.StreamInfo_setID(nativeAsi, id);
            Native.StreamInfo_setProgramNumber(nativeAsi, program);
            Native.StreamInfo_setStreamType(nativeAsi, streamType);
            Native.StreamInfo_setStreamSubType(nativeAsi, streamSubType);
            Native.StreamInfo_setBitrate(nativeAsi, bitrate);
            Native.StreamInfo_setBitrateMode(nativeAsi, bitrateMode);

            return true;
        }

        /// <summary>
        /// Mirrors CopyToNative with the same null and media type checks, returning false and
        /// leaving every field unchanged when either fails.
        /// </summary>
        internal override bool CopyFromNative(IntPtr nativeAsi)
        {
            if (IntPtr.Zero == nativeAsi)
                return false;

            if (MediaType.Audio != Native.StreamInfo_mediaType(nativeAsi))
                return false;

            // Assigns fields rather than properties, so the load succeeds even when the instance
            // is already Immutable.
            bitsPerSample = Native.AudioStreamInfo_bitsPerSample(nativeAsi);
            bytesPerFrame = Native.AudioStreamInfo_bytesPerFrame(nativeAsi);
            channelLayout = Native.AudioStreamInfo_channelLayout(nativeAsi);
            channels = Native.AudioStreamInfo_channels(nativeAsi);
            pcmFlags = Native.AudioStreamInfo_pcmFlags(nativeAsi);
            sampleRate = Native.AudioStreamInfo_sampleRate(nativeAsi);

            duration = Native.StreamInfo_duration(nativeAsi);
            id = Native.StreamInfo_ID(nativeAsi);
            program = Native.StreamInfo_programNumber(nativeAsi);
            streamType = Native.StreamInfo_streamType(nativeAsi);
            streamSubType = Native.StreamInfo_streamSubType(nativeAsi);
            bitrate = Native.StreamInfo_bitrate(nativeAsi);
            bitrateMode = Native.StreamInfo_bitrateMode(nativeAsi);
            
            return true;
        }

        /// <summary>
        /// The Immutable check comes before base.Reset, so an immutable object throws with neither
        /// its base nor its audio fields cleared.
        /// </summary>
        public override void Reset() 
        {
            if (Immutable)
                throw new NotSupportedException(ErrorMessage.ObjectImmutable);

            base.Reset();

            // The audio fields go back to zero counts and None flags once the base fields have
            // been cleared.
            channels = 0;
            channelLayout = AudioChannelFlags.None;
            sampleRate = 0;
            bitsPerSample = 0;
            bytesPerFrame = 0;
            pcmFlags = PcmFlags.None;
        }
    }
}
