using System;
using System.Runtime.InteropServices;

namespace SolteLin.Burner
{
    /// <summary>
    /// Sends SCSI commands directly to the device.
    /// </summary>
    public class ScsiInterface :
        IDisposable
    {
        private IntPtr _nativeRef;
        private ErrorInfo _errorInfo = new ErrorInfo();

        #region Create/Destroy

        /// <summary>
        /// A zero handle gives null instead of an instance that would already count as disposed and
        /// throw on every member.
        /// </summary>
        internal static ScsiInterface FromNative(IntPtr nativeRef)
        {
            if (IntPtr.Zero != nativeRef)
            {
                return new ScsiInterface(nativeRef);
            }

            return null;
        }

        ScsiInterface(IntPtr nativeRef)
        {
            _nativeRef = nativeRef;
        }

        bool isDisposed
        {
            get
            {
                // A zero handle is the only disposed marker; DisposeNative sets it once the native
                // object is released.
                return (System.IntPtr.Zero == _nativeRef);
            }
        }

        /// <summary>
        /// Check if object is disposed
        /// </summary>
        void CheckDisposed()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(null);
            }
        }

        /// <summary>
        /// Dispose native object
        /// </summary>
        void DisposeNative()
        {
            if (isDisposed)
            {
                return;
            }

            // Release comes before the handle is cleared; once it is zero, a second Dispose or the
            // finalizer returns early, so the native object is released at most once.
            NativeAPI.ScsiInterface_release(_nativeRef);
            _nativeRef = System.IntPtr.Zero;
        }

        /// <summary>
        /// Dispose function according to Microsoft's pattern
        /// </summary>
        public void Dispose()
        {
            DisposeNative();
            // After an explicit Dispose the finalizer would find nothing to release.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~ScsiInterface()
        {
            DisposeNative();
        }

        #endregion

        /// <summary>
        /// Sends a SCSI command to the device.
        /// </summary>
        /// <param name="cdb">Command descriptor block (6, 10 or 12 bytes, see <see cref="ScsiCommandLength"/>).</param>
        /// <param name="direction">Direction of the data transfer.</param>
        /// <param name="buffer">Data sent with the command or received from it; may be null.</param>
        /// <param name="timeout">Command timeout.</param>
        /// <returns>True on success; on a check condition false, with <see cref="Sense"/> set.</returns>
        public bool SendCommand(byte[] cdb, ScsiCommandDirection direction, byte[] buffer, ScsiCommandTimeout timeout)
        {
            CheckDisposed();

            // A null buffer goes to native with size zero, for commands that carry no data.
            UInt32 bufferSize = (null != buffer) ? (UInt32)buffer.Length : 0;
            // The CDB length is passed as its ScsiCommandLength value, so cdb must be non-null and
            // 6, 10 or 12 bytes long.
            return NativeAPI.ScsiInterface_sendCommand(_nativeRef, cdb, (ScsiCommandLength)cdb.Length, direction, buffer, bufferSize, timeout);
        }

        /// <summary>
        /// Sense data of the last command that ended with a check condition.
        /// </summary>
        public byte[] Sense
        {
            get
            {
                CheckDisposed();

                NativeAPI.BufferDataContainerC buffer = new NativeAPI.BufferDataContainerC();
                // A failed call or a null sense pointer gives an empty array, never null.
                if (!NativeAPI.ScsiInterface_getSense(_nativeRef, buffer) || IntPtr.Zero == buffer.buffer)
                {
                    return new byte[0];
                }

                // The sense bytes are copied into a managed array before returning.
                byte[] sense = new byte[(int)buffer.bufferSizeInBytes];
                Marshal.Copy(buffer.buffer, sense, 0, sense.Length);
                return sense;
            }
        }

        public ErrorInfo Error
        {
            get
            {
                CheckDisposed();
                IntPtr nativeError = NativeAPI.ScsiInterface_error(_nativeRef);
                // The same ErrorInfo instance is refilled on every read, so a reference a caller
                // keeps changes on the next access.
                _errorInfo.CopyFromNative(nativeError);
                return _errorInfo;
            }
        }
    }
}
