/*
 * Lets native code read, write and seek a managed Stream by filling a callback table with
 * delegates to this object's private methods. MediaSocket.ToNative creates one for a socket that
 * has a stream, hands over NativeStreamCallback, and keeps the proxy in a field. Every callback
 * ignores its context and works on the current stream field. Once Close has run, that field is
 * null and each callback reports failure.
 */
namespace SolteLin.AVBlocks
{
    using System;
    using System.Runtime.InteropServices;
    using Stream = System.IO.Stream;

    /// <summary>
    /// Use StreamProxy to expose a managed stream (read, write or seek) to the native library.
    /// </summary>
    class StreamProxy
    {
        #region public Members

        internal StreamProxy(Stream stream)
        {
            this.stream = stream;

            // Context stays zero because each delegate is bound to this instance and reaches the
            // stream through it.
            this.nativeStream.Context = IntPtr.Zero;
            this.nativeStream.Open = Open;
            this.nativeStream.Close = Close;
            this.nativeStream.IsOpen = IsOpen;
            this.nativeStream.CanRead = CanRead;
            this.nativeStream.CanWrite = CanWrite;
            this.nativeStream.CanSeek = CanSeek;
            this.nativeStream.Read = Read;
            this.nativeStream.Write = Write;
            this.nativeStream.Size = Size;
            this.nativeStream.Position = Position;
            this.nativeStream.Seek = Seek;
        }

        /// <summary>
        /// Gets or sets a <see cref="Stream"/> object.
        /// </summary>
        public Stream Stream
        {
            get { return stream; }

            set { stream = value; }
        }

        public Native.StreamCallback NativeStreamCallback
        {
            get
            {
                // With no stream attached, native code gets no callback table at all.
                if (this.stream == null)
                {
                    return null;
                }

                return this.nativeStream;
            }
        }

        #endregion

        #region Callback methods

        /// <summary>
        /// Nothing is opened here; the result only tells whether a stream is attached.
        /// </summary>
        private bool Open(IntPtr context)
        {
            // return true if the connection to the stream is establisted
            if (this.stream == null)
            {
                return false;
            }

            return true;
        }

        private void Close(IntPtr context)
        {
            if (this.stream != null)
            {
                // This closes the managed stream itself, not just the proxy, and clears the field
                // so that later calls fail instead of touching a closed stream.
                this.stream.Close();
                this.stream = null;
            }
        }

        private bool IsOpen(IntPtr context)
        {
            if (this.stream == null)
            {
                return false;
            }

            return true;
        }

        private bool CanRead(IntPtr context)
        {
            if (this.stream == null)
            {
                return false;
            }

            return this.stream.CanRead;
        }

        private bool CanWrite(IntPtr context)
        {
            if (this.stream == null)
            {
                return false;
            }

            return this.stream.CanWrite;
        }

        private bool CanSeek(IntPtr context)
        {
            if (this.stream == null)
            {
                return false;
            }

            return this.stream.CanSeek;
        }

        private bool Read(IntPtr nativeBuffer, Int32 bufferSize, ref Int32 totalRead, IntPtr context)
        {
            if (this.stream == null)
            {
                return false;
            }

            if (bufferSize < 0)
            {
                return false;
            }

            // A temporary array of the requested size is allocated on every call. For example,
            // with bufferSize 4096 and 100 bytes left, totalRead becomes 100 and only those 100
            // bytes are copied. At end of stream totalRead is 0 and the call still returns true.
            byte[] buf = new byte[bufferSize];

            try
            {
                totalRead = stream.Read(buf, 0, bufferSize);
            }
            catch
            {
                // If Read throws, totalRead keeps the value the caller passed in.
                return false;
            }

            if (totalRead > 0)
            {
                Marshal.Copy(buf, 0, nativeBuffer, totalRead);
            }

            return true;
        }

        private bool Write(IntPtr nativeBuffer, Int32 dataSize, IntPtr context)
        {
            if (this.stream == null)
            {
                return false;
            }

            if (dataSize < 0)
            {
                return false;
            }

            byte[] buf = new byte[dataSize];

            if (dataSize > 0)
            {
                // Native bytes are copied into the managed array first because Stream.Write takes
                // a byte array; a zero size writes nothing and returns true.
                Marshal.Copy(nativeBuffer, buf, 0, dataSize);
            }

            try
            {
                stream.Write(buf, 0, dataSize);
            }
            catch
            {
                return false;
            }

            return true;
        }

        private Int64 Size (IntPtr context)
        {
            if (this.stream == null)
            {
                return 0;
            }

            try
            {
                return this.stream.Length;
            }
            catch
            {
                // A stream that cannot report a length, which commonly throws here, is reported as
                // size 0.
                return 0;
            }
        }

        private Int64 Position (IntPtr context)
        {
            if (this.stream == null)
            {
                // The value -1 marks an unknown position, keeping it apart from a real position of
                // 0.
                return -1;
            }

            try
            {
                return this.stream.Position;
            }
            catch
            {
                return -1;
            }
        }

        private bool Seek(Int64 position, IntPtr context)
        {
            if (this.stream == null)
            {
                return false;
            }

            try
            {
                // Seeks are always absolute from the start, and success means the stream landed
                // exactly on the requested offset.
                return this.stream.Seek(position, System.IO.SeekOrigin.Begin) == position;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region private Members

        /// <summary>
        /// This field keeps the delegate table reachable for as long as the proxy lives.
        /// </summary>
        private Native.StreamCallback nativeStream = new Native.StreamCallback();

        Stream stream;

        #endregion
    }
}
