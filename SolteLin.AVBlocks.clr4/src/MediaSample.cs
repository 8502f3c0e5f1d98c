using System;
using System.Runtime.InteropServices;

namespace SolteLin.AVBlocks
{
	/// <summary>
	/// MediaSample is a container for one media unit of data.
	/// In case of video data, it contains exactly one video frame. 
	/// In case of audio data, it contains one or more samples.
	/// </summary>
    public class MediaSample : ICloneable
    {
		/// <summary>
		/// Creates a new MediaSample instance.
		/// </summary>
        public MediaSample()
        {
        }

        MediaBuffer buffer;
		/// <summary>
		/// Gets or sets the managed <see cref="SolteLin.AVBlocks.MediaBuffer">MediaBuffer</see>.
		/// </summary>
        /// <seealso cref="SolteLin.AVBlocks.MediaSample.UnmanagedBuffer"/>
        public MediaBuffer Buffer
        {
            get { return buffer; }
            set { buffer = value; }
        }

        UnmanagedMediaBuffer unmanagedBuffer;
		/// <summary>
		/// Gets or sets the unmanaged <see cref="SolteLin.AVBlocks.UnmanagedMediaBuffer">UnmanagedMediaBuffer</see>.
		/// </summary>
        /// <seealso cref="SolteLin.AVBlocks.MediaSample.Buffer"/>
        public UnmanagedMediaBuffer UnmanagedBuffer
        {
            get { return unmanagedBuffer;}
            set { unmanagedBuffer = value; }
        }

        /// <summary>
        /// Both times default to -1, not 0. They are sent to the native sample unchanged until set.
        /// </summary>
        double startTime = -1;
		/// <summary>
		/// Gets or sets the sample start time in seconds.
		/// </summary>
        public double StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }

        double endTime = -1;
		/// <summary>
		/// Gets or sets the sample end time in seconds.
		/// </summary>
        public double EndTime
        {
            get { return endTime; }
            set { endTime = value; }
        }

        MediaSampleFlags flags;
        /// <summary>
        /// Gets of sets the media sample flags.
        /// </summary>
        /// <seealso cref="MediaSampleFlags"/>
        public MediaSampleFlags Flags
        {
            get { return flags; }
            set { flags = value; }
        }

        PictureType pictureType;
        /// <summary>
        /// Gets or sets the video picture type.
        /// </summary>
        public PictureType PictureType
        {
            get { return pictureType; }
            set { pictureType = value; }
        }

		/// <summary>
		/// Computes the video buffer size in bytes.
		/// </summary>
		/// <param name="frameWidth">The frame width in pixels.</param>
		/// <param name="frameHeight">The frame height in pixels</param>
		/// <param name="colorFormat">The color format.</param>
		/// <returns></returns>
        public static int VideoBufferSizeInBytes(int frameWidth, int frameHeight, ColorFormat colorFormat)
        {
            // A temporary native sample exists only to ask for the size. It is released before
            // returning, so nothing native outlives the call.
            IntPtr nativeMediaSample = Native.AVBlocksCreateMediaSample();
            
            int retval = Native.MediaSample_videoBufferSizeInBytes(nativeMediaSample, frameWidth, frameHeight, (int)colorFormat);
            
            Native.Reference_release(nativeMediaSample);

            return retval;
        }

        /// <summary>
        /// Copies timing, flags and picture type only. Neither buffer is transferred here.
        /// </summary>
        internal void CopyPropsToNative(IntPtr nativeSample)
        {
            Native.MediaSample_setStartTime(nativeSample, StartTime);
            Native.MediaSample_setEndTime(nativeSample, EndTime);
            Native.MediaSample_setFlags(nativeSample, (int)Flags);
            Native.MediaSample_setPictureType(nativeSample, (int)PictureType);
        }


        /// <summary>
        /// Overwrites the same four properties and leaves both buffers as they are.
        /// </summary>
        internal void CopyPropsFromNative(IntPtr nativeSample)
        {
            StartTime = Native.MediaSample_startTime(nativeSample);
            EndTime = Native.MediaSample_endTime(nativeSample);
            Flags = Native.MediaSample_flags(nativeSample);
            PictureType = Native.MediaSample_pictureType(nativeSample);
        }

        /// <summary>
        /// Creates a new MediaSample that is a copy of the current instance.
        /// </summary>
        /// <returns>A new MediaSample object that is a copy of this instance.</returns>
        public virtual object Clone()
        {
            // MemberwiseClone shares the buffer objects. Cloning them gives the copy its own data,
            // so writing to one sample's buffer does not change the other.
            MediaSample other = (MediaSample)this.MemberwiseClone();

            if (this.buffer != null)
                other.buffer = (MediaBuffer)this.buffer.Clone();

            if (this.unmanagedBuffer != null)
                other.unmanagedBuffer = (UnmanagedMediaBuffer)this.unmanagedBuffer.Clone();

            return other;
        }
    }
}
