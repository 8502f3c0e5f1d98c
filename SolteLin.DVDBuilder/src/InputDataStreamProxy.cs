/*
 * Adapts .NET streams to a native stream callback table. When native code asks the factory proxy
 * to create a named input, the proxy converts the name, asks the user factory for a Stream and
 * wraps it in a StreamProxy. That StreamProxy fills the supplied callback struct with delegates
 * that forward open, read, write, seek and size queries to the stream. Each StreamProxy keeps
 * itself alive through a GCHandle until DisposeStream frees it. Once Close or DisposeStream sets
 * the stream to null, every query reports failure, zero or -1.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using UnmanagedData = System.IntPtr;

namespace SolteLin.DVDBuilder
{
    // this is a proxy for managed streams.
    // It serves as an adapter that performs data marshaling from the native stream
    // mechanism to .Net streams.
    internal class StreamProxy
    {
        // an inner .Net stream
        private Stream stream;
        // native stream
        private Native.StreamCallback _nativeStream;
        // gc handle to prevent garbage collect while in native stream
        GCHandle gcHandle;

        /// <summary>
        /// Every delegate is bound to this instance, so the Context value is not needed to find the
        /// stream and is set to zero.
        /// </summary>
        internal StreamProxy(System.IO.Stream stream, Native.StreamCallback dataStream)
        {
            this.stream = stream;
            _nativeStream = dataStream;
            _nativeStream.Context = System.IntPtr.Zero;
            _nativeStream.Open = Open;
            _nativeStream.Close = Close;
            _nativeStream.IsOpen = IsOpen;
            _nativeStream.CanRead = CanRead;
            _nativeStream.CanWrite = CanWrite;
            _nativeStream.CanSeek = CanSeek;
            _nativeStream.Read = Read;
            _nativeStream.Write = Write;
            _nativeStream.Size = Size;
            _nativeStream.Position = Position;
            _nativeStream.Seek = Seek;
            _nativeStream.DisposeStream = DisposeStream;

            // This handle is the only thing that keeps the proxy reachable, because Create
            // discards the new StreamProxy. Without it, the delegates could be collected while
            // native code still calls them.
            gcHandle = GCHandle.Alloc(this);
        }

        public System.IO.Stream Stream
        {
            get { return stream; }
            set { stream = value; }
        }

        // methods that perform data marshaling

        private bool Open(IntPtr context)
        {
            // Nothing is opened here. The call only reports whether a stream is still attached.
            if (stream == null)
                return false;
            return true;
        }

        private void Close(IntPtr context)
        {
            if (stream != null)
            {
                // Close detaches the stream but does not free gcHandle. Only DisposeStream
                // releases the proxy itself.
                stream.Close();
                stream = null;
            }
        }

        private bool IsOpen(IntPtr context)
        {
            if (stream == null)
                return false;
            return true;
        }

        private bool CanRead(IntPtr context)
        {
            if (stream == null)
                return false;
            return stream.CanRead;
        }

        private bool CanWrite(IntPtr context)
        {
            if (stream == null)
                return false;
            return stream.CanWrite;
        }

        private bool CanSeek(IntPtr context)
        {
            // check for null stream
            if (stream == null)
                return false;

            return stream.CanSeek;
        }

        private bool Read(IntPtr nativeBuffer, int bufferSize, ref int totalRead, IntPtr context)
        {
            // check for null stream
            if (stream == null)
                return false;

            // check for negative buffer size
            if (bufferSize < 0)
                return false;
            
            // A new managed buffer of bufferSize bytes is used on each call. A size of zero gives
            // an empty read that returns true with totalRead 0.
            byte[] data = new byte[bufferSize];

            // perform operation
            try
            {
                // Any stream exception becomes false. A short read is normal: with bufferSize 4096
                // and 100 bytes left, totalRead is 100 and exactly 100 bytes are copied to the
                // native buffer.
                totalRead = stream.Read(data, 0, bufferSize);
            }
            catch
            {
                return false;
            }

            // copy data from managed to native
            if (totalRead > 0)
                Marshal.Copy(data, 0, nativeBuffer, totalRead);

            return true;
        }

        private bool Write(IntPtr nativeBuffer, int dataSize, IntPtr context)
        {
            // check for null stream
            if (stream == null)
                return false;

            // check for negative data size
            if (dataSize < 0)
                return false;
            
            // The native bytes are copied into the managed array before Write, because
            // Stream.Write only accepts managed arrays.
            byte[] data = new byte[dataSize];

            // copy data from native to managed
            if (dataSize > 0)
                Marshal.Copy(nativeBuffer, data, 0, dataSize);

            // perform operation
            try
            {
                stream.Write(data, 0, dataSize);
            }
            catch
            {
                return false;
            }

            return true;
        }

        private long Size(IntPtr context)
        {
            // check for null stream
            if (stream == null)
                return 0;
            try
            {
                // Streams that cannot report a length throw here, and that case is reported to
                // native code as size 0.
                return stream.Length;
            }
            catch
            {
                return 0;
            }
        }

        private long Position(IntPtr context)
        {
            // check for null stream
            if (stream == null)
                return -1;
            try
            {
                // -1 tells native code that the position is unknown, either because the stream is
                // detached or because it throws.
                return stream.Position;
            }
            catch
            {
                return -1;
            }
        }

        private bool Seek(long position, IntPtr context)
        {
            // check for null stream
            if (stream == null)
                return false;
            try
            {
                // The seek is always measured from the start. It succeeds only if the resulting
                // position equals the one requested, for example 500 in and 500 back.
                return stream.Seek(position, SeekOrigin.Begin) == position;
            }
            catch
            {
                return false;
            }
        }

        private void DisposeStream(IntPtr context)
        {
            if (stream != null)
            {
                stream.Dispose();
                stream = null;
            }
            // The IsAllocated check means a second DisposeStream call disposes nothing and skips
            // the free.
            if (gcHandle.IsAllocated)
                gcHandle.Free();
        }
    }

    internal class InputDataStreamFactoryProxy
    {
        private InputDataStreamFactory _factory;
        private Native.InputDataStreamFactoryCallback _nativeFactory = new Native.InputDataStreamFactoryCallback();

        internal InputDataStreamFactoryProxy(InputDataStreamFactory factory)
        {
            // The builder's setter handles null before it gets here, so only a direct call with
            // null reaches this throw.
            if (factory == null)
                throw new NullReferenceException("InputDataStreamFactoryProxy inner factory can not be null.");

            _factory = factory;
            _nativeFactory.Context = System.IntPtr.Zero;
            _nativeFactory.Create = Create;
        }
        
        public InputDataStreamFactory Factory
        {
            get { return _factory; }
            set { _factory = value; }
        }

        public Native.InputDataStreamFactoryCallback NativeFactoryCallback
        {
            get
            {
                // This becomes null once Factory is set to null, even though _nativeFactory is
                // kept.
                return (_factory == null) ? null : _nativeFactory;
            }
        }

        private bool Create(UnmanagedData fileNameBytes, Native.StreamCallback dataStream, IntPtr context)
        {
            if (_factory == null) 
                return false;
            // Convert filename from UTF-16 bytes to string
            string fileName = Util.GetStringFromNative(fileNameBytes);
            Stream stream = _factory.Create(fileName);
            // Both a missing factory and a null stream report failure to native code, and no proxy
            // is created.
            if (stream == null)
                return false;
            
            // The result is not stored. The GCHandle taken in the constructor keeps the proxy
            // alive, and the proxy fills dataStream for native code.
            new StreamProxy(stream, dataStream);
            
            return true;
        }
    }
}
