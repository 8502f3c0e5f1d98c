using System;
using System.Runtime.InteropServices;

namespace SolteLin.AVBlocks
{
	/// <summary>
	///  A MediaBuffer instance represents a managed memory buffer. 
	/// It can point to an external buffer or contain an internal one.
	/// </summary>
    public class MediaBuffer : ICloneable
    {
        /// <summary>
        /// This is true only when the array belongs to the caller (the constructor given a non-null
        /// array, or Attach). Clone shares such an array, and Detach hands it back.
        /// </summary>
        bool _external;
		/// <summary>
		/// Indicates wheather is pointing to an external buffer or contains an internal one.
		/// </summary>
        public bool External { get { return _external; } }

		/// <summary>
		/// Creates a new MediaBuffer instance.
		/// </summary>
        public MediaBuffer()
        {
        }

		/// <summary>
		/// Creates a new MediaBuffer instance, pointing to an external buffer.
		/// </summary>
		/// <param name="data">The external buffer.</param>
        public MediaBuffer(byte[] data)
        {
            // A null array leaves the instance with no buffer and not external, so DataSize stays
            // 0.
            _buffer = data;

            if (data != null)
            {
                _external = true;
                _dataSize = data.Length;
            }
        }

		/// <summary>
		/// Creates a new MediaBuffer instance with an internal buffer with the provided size.
		/// </summary>
		/// <param name="bufferSize">Size of the internal buffer.</param>
        public MediaBuffer(Int32 bufferSize)
        {
            // A zero or negative size leaves Start null, so SetData then returns false and
            // ToNative returns IntPtr.Zero.
            if (bufferSize > 0)
                _buffer = new byte[bufferSize];
        }

        byte[] _buffer;
		/// <summary>
		/// Gets a reference to the start of the memory buffer.
		/// </summary>
        /// <seealso cref="DataOffset"/>
		public byte[] Start { get { return _buffer; } }

        int _dataOffset;
		/// <summary>
        /// Gets the offset in bytes between the data returned by Start
        /// and the actual media data.
		/// </summary>
        public int DataOffset { get { return _dataOffset; } }

        int _dataSize;
		/// <summary>
		/// Gets the size of the media data.
		/// </summary>
        public int DataSize { get { return _dataSize; } }

		/// <summary>
		/// Sets the DataOffset and DataSize length properties of the current instance of MediaBuffer.
		/// </summary>
		/// <param name="dataOffset">Offset in bytes where the media data starts at.</param>
		/// <param name="dataSize">Media data size in bytes</param>
		/// <returns>true on success and false otherwise</returns>
        public bool SetData(int dataOffset, int dataSize)
        {
            if (_buffer == null)
                return false;

            // The offset must point inside the array. An offset equal to Length is rejected even
            // with size 0, so SetData always fails on an empty array.
            if (dataOffset < 0 || dataOffset >= _buffer.Length)
                return false;

            // The data range must end within the array. For example, with a 100-byte buffer,
            // offset 90 with size 10 passes, but size 11 fails.
            if (dataSize < 0 || dataOffset + dataSize > _buffer.Length)
                return false;

            _dataOffset = dataOffset;
            _dataSize = dataSize;

            return true;
        }

        internal void ResetData()
        {
            _dataOffset = _dataSize = 0;
        }

        internal IntPtr ToNative()
        {
            if (_buffer == null)
                return IntPtr.Zero;

            // The native buffer is sized to the data only. The copy starts at DataOffset, so the
            // native side sees the media data at offset 0.
            IntPtr nativeMediaBuffer = Native.AVBlocksCreateMediaBuffer(_dataSize);

            // With DataSize 0 a native buffer is still created and returned, but nothing is copied
            // and its data range is left unset.
            if (_dataSize > 0)
            {
                IntPtr nativeData = Native.MediaBuffer_start(nativeMediaBuffer);

                Marshal.Copy(_buffer, _dataOffset, nativeData, _dataSize);

                Native.MediaBuffer_setData(nativeMediaBuffer, 0, _dataSize);
            }

            return nativeMediaBuffer;
        }

        internal static MediaBuffer FromNative(IntPtr native)
        {
            if (native == IntPtr.Zero)
                return null;


            int size = Native.MediaBuffer_dataSize(native);
            IntPtr nativeData = Native.MediaBuffer_data(native);

            // An empty native buffer maps to a MediaBuffer with a null Start, not to null. Null is
            // returned only for a null pointer.
            if (size <= 0)
                return new MediaBuffer();


            // The result owns an internal copy of the native bytes, with offset 0 and size equal
            // to the native data size.
            MediaBuffer mediaBuffer = new MediaBuffer(size);

            Marshal.Copy(nativeData, mediaBuffer.Start, 0, size);

            mediaBuffer.SetData(0, size);

            return mediaBuffer;
        }

        /// <summary>
        /// Creates a new MediaBuffer that is a copy of the current instance.
        /// </summary>
        /// <returns>A new MediaBuffer object that is a copy of this instance.</returns>
        public virtual object Clone()
        {
            // MemberwiseClone copies the offset, size and external flag. An external array stays
            // shared between both instances, while an internal one is duplicated in full, not just
            // its data range.
            MediaBuffer other = (MediaBuffer)this.MemberwiseClone();
            
            if (!this._external && this._buffer != null)
            {
                other._buffer = new byte[this._buffer.Length];
                Buffer.BlockCopy(this._buffer, 0, other._buffer, 0, this._buffer.Length);
            }

            return other;
        }

		/// <summary>
		/// Attaches an external memory buffer to the current instance of MediaBuffer. 
		/// </summary>
		/// <param name="buffer">External buffer</param>
		/// <param name="setData">If true DataSize is set to buffer.Length and DataOffset to 0.</param>
		/// <returns>true on success and false otherwise.</returns>
        public bool Attach(byte[] buffer, bool setData)
        {
            if (buffer == null)
                return false;

            // Any previous array is dropped, and the instance becomes external even if it held an
            // internal buffer before.
            _buffer = buffer;
            _dataOffset = 0;
            _dataSize = setData ? _buffer.Length : 0;
            _external = true;
            return true;
        }

		/// <summary>
		/// Detaches a previously attached external memory buffer from the current instance of MediaBuffer.
		/// </summary>
		/// <returns>Returns the detached memory buffer.</returns>
        public byte[] Detach()
        {
            // An internal buffer is never handed out. In that case Detach returns null and leaves
            // the instance unchanged.
            if (!_external)
                return null;

            byte[] retval = _buffer;

            _buffer = null;
            _dataOffset = _dataSize = 0;
            _external = false;
            return retval;
        }
    }
}
