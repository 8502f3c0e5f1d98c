/*
 * Wraps a reference-counted native media buffer behind a handle and forwards each buffer operation
 * to the Native layer, throwing ObjectDisposedException once the handle has been cleared. The
 * buffer's native capacity is reported to the garbage collector as memory pressure. Construction,
 * Alloc and Append re-sync that figure, while Free, Attach and disposal drop it to zero. Dispose,
 * Release and the finalizer share one release path, which returns early after the first call.
 */
using System;

namespace SolteLin.AVBlocks
{
    public class UnmanagedMediaBuffer : IDisposable
    {
        private IntPtr nativeRef;
        /// <summary>
        /// Bytes currently reported to the GC through AddMemoryPressure, kept so later updates add
        /// or remove only the difference and disposal removes exactly what was added.
        /// </summary>
        private int memoryPressure;

        internal IntPtr NativeRef { get { return this.nativeRef; } }

        public UnmanagedMediaBuffer(int bufferSize = 0)
        {
            this.nativeRef = Native.AVBlocksCreateMediaBuffer(bufferSize);
            // A zero handle from the native create call is treated as an allocation failure, so a
            // constructed object always holds a non-zero handle.
            if (IntPtr.Zero == this.nativeRef)
                throw new OutOfMemoryException();

            UpdateMemoryPressure();
        }

        internal UnmanagedMediaBuffer(IntPtr nativeBuffer)
        {
            this.nativeRef = nativeBuffer;
            // Wrapping an existing native buffer takes an extra reference, which DisposeNative
            // later balances with Reference_release.
            Native.Reference_retain(this.nativeRef);

            UpdateMemoryPressure();
        }

        private void UpdateMemoryPressure()
        {
            // For buffers reported as external, the capacity is not examined and the recorded
            // pressure stays as it is.
            if (Native.MediaBuffer_external(this.nativeRef))
                return;

            int capacity = Native.MediaBuffer_capacity(this.nativeRef);
            // Only the difference is adjusted. With 1000 bytes reported and a capacity of 4096,
            // 3096 is added; if capacity then drops to 512, 3584 is removed.
            if (capacity > this.memoryPressure)
                GC.AddMemoryPressure(capacity - this.memoryPressure);
            else if (capacity < this.memoryPressure)
                GC.RemoveMemoryPressure(this.memoryPressure - capacity);

            this.memoryPressure = capacity;
        }

        private void RemoveAllMemoryPressure()
        {
            //Tell GC that the native memory is no longer accounted for by this object
            if (this.memoryPressure > 0)
            {
                GC.RemoveMemoryPressure(this.memoryPressure);
                this.memoryPressure = 0;
            }
        }

        private bool isDisposed
        {
            // The handle doubles as the disposed flag: DisposeNative zeroes it, so every later
            // call through CheckDisposed throws.
            get { return IntPtr.Zero == this.nativeRef; }
        }

        private void CheckDisposed()
        {
            if (isDisposed)
                throw new ObjectDisposedException(null);
        }

        private void DisposeNative()
        {
            if (isDisposed)
                return;

            // Releases this wrapper's reference, then zeroes the handle so repeated calls from
            // Dispose, Release or the finalizer return early.
            Native.Reference_release(this.nativeRef);
            this.nativeRef = IntPtr.Zero;

            // Tell GC that this object no longer occupies space
            RemoveAllMemoryPressure();
        }

        public bool Alloc(int size, bool keepData)
        {
            CheckDisposed();

            bool ret = Native.MediaBuffer_alloc(this.nativeRef, (IntPtr)size, keepData);
            UpdateMemoryPressure();

            return ret;
        }

        public void Free()
        {
            CheckDisposed();

            Native.MediaBuffer_free(this.nativeRef);

            // Update memory pressure
            RemoveAllMemoryPressure();
        }

        public bool Attach(IntPtr bufptr, int size, bool setData)
        {
            CheckDisposed();

            bool ret = Native.MediaBuffer_attach(this.nativeRef, bufptr, (IntPtr)size, setData);
            // Pressure is reset to zero after attaching. A later Alloc or Append recomputes it
            // from the capacity, unless the buffer then reports itself as external.
            RemoveAllMemoryPressure();

            return ret;
        }

        public IntPtr Detach()
        {
            CheckDisposed();

            return Native.MediaBuffer_detach(this.nativeRef);
        }

        public bool External
        {
            get
            {
                CheckDisposed();

                return Native.MediaBuffer_external(this.nativeRef);
            }
        }

        public void Clear()
        {
            CheckDisposed();

            Native.MediaBuffer_clear(this.nativeRef);
        }

        public void Normalize()
        {
            CheckDisposed();

            Native.MediaBuffer_normalize(this.nativeRef);
        }

        public bool Append(IntPtr data, int dataSize)
        {
            CheckDisposed();

            bool ret = Native.MediaBuffer_append(this.nativeRef, data, (IntPtr)dataSize);
            UpdateMemoryPressure();

            return ret;
        }

        public void Remove(int dataSize)
        {
            CheckDisposed();

            Native.MediaBuffer_remove(this.nativeRef, dataSize);
        }

        public IntPtr BufPtr
        {
            get
            {
                CheckDisposed();

                return Native.MediaBuffer_start(this.nativeRef);
            }
        }

        public IntPtr DataPtr
        {
            get
            {
                CheckDisposed();

                return Native.MediaBuffer_data(this.nativeRef);
            }
        }

        public int DataOffset
        {
            get
            {
                CheckDisposed();

                return Native.MediaBuffer_dataOffset(this.nativeRef);
            }
        }

        public int DataSize
        {
            get
            {
                CheckDisposed();

                return Native.MediaBuffer_dataSize(this.nativeRef);
            }
        }

        public int Capacity
        {
            get
            {
                CheckDisposed();

                return Native.MediaBuffer_capacity(this.nativeRef);
            }
        }

        public int FreeLinearSpace
        {
            get
            {
                CheckDisposed();

                return Native.MediaBuffer_freeLinearSpace(this.nativeRef);
            }
        }

        public int FreeSpace
        {
            get
            {
                CheckDisposed();

                // Total free bytes, counted as capacity minus data size wherever the data starts:
                // a capacity of 4096 with 1000 data bytes gives 3096. FreeLinearSpace, by
                // contrast, comes straight from the native side.
                return Native.MediaBuffer_capacity(this.nativeRef) - Native.MediaBuffer_dataSize(this.nativeRef);
            }
        }

        public bool SetData(int dataOffset, int dataSize)
        {
            CheckDisposed();

            return Native.MediaBuffer_setData(this.nativeRef, dataOffset, dataSize);
        }

        public object Clone()
        {
            CheckDisposed();

            // Copies from the buffer start through the end of the data, then restores the same
            // data window. With offset 16 and size 100, 116 bytes are appended into a clone of
            // equal capacity, and SetData(16, 100) marks the data.
            int dataOffset = Native.MediaBuffer_dataOffset(this.nativeRef);
            int dataSize = Native.MediaBuffer_dataSize(this.nativeRef);

            UnmanagedMediaBuffer clone = new UnmanagedMediaBuffer(Native.MediaBuffer_capacity(this.nativeRef));
            clone.Append(Native.MediaBuffer_start(this.nativeRef), dataOffset + dataSize);
            clone.SetData(dataOffset, dataSize);

            return clone;
        }

        #region IDisposable Members

        public void Dispose()
        {
            DisposeNative();

            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Runs the same steps as Dispose.
        /// </summary>
        public void Release()
        {
            DisposeNative();

            GC.SuppressFinalize(this);
        }

        ~UnmanagedMediaBuffer()
        {
            // On the finalizer path, the native reference is released if neither Dispose nor
            // Release was called.
            DisposeNative();
        }
    }
}
