/*
 * Wraps a native device plugin that creates VRDevice objects and controls trace logging. Optical
 * drive devices are chosen by drive letter or by an existing handle, and file system devices by a
 * folder path. It owns its handle the same way the device wrappers do: zero means disposed,
 * members then throw ObjectDisposedException, and Dispose or the finalizer releases it once. Each
 * returned VRDevice releases its own handle in its own Dispose, separately from the plugin.
 */
using System;

namespace SolteLin.DVDBuilder.VR
{
    // Provides interface for configuring and controlling the VRDevicePlugin device.
    public class VRDevicePlugin : IDisposable
    {
        /// @cond
        internal VRDevicePlugin(IntPtr nativeRef)
        {
            if (IntPtr.Zero == nativeRef)
            {
                // A zero handle is refused up front instead of being taken for an already disposed
                // plugin.
                throw new NullReferenceException("VRDevicePlugin inner object cannot be null");
            }

            _nativeRef = nativeRef;
        }

        /// <summary>
        /// One instance that every Error read reuses.
        /// </summary>
        private ErrorInfo _errorInfo = new ErrorInfo();
        /// @endcond

        /// @included
        public VRDevice CreateOpticalDiscDevice(char letter, bool exclusiveAccess)
        {
            CheckDisposed();

            // The char is narrowed to sbyte, so only its low 8 bits are passed: 'E' goes as 69,
            // and a char above 255 loses its high bits.
            IntPtr deviceRef = Native.VRDevicePlugin_createOpticalDiscDevice(_nativeRef, (sbyte)letter, exclusiveAccess);
            if (IntPtr.Zero == deviceRef)
            {
                // A failed creation returns null rather than throwing, so callers check for null
                // before using the result.
                return null;
            }

            return new VRDevice(deviceRef);
        }

        /// @included
        public VRDevice CreateOpticalDiscDevice(IntPtr handle)
        {
            CheckDisposed();

            // Like the letter overload, but the drive is chosen by a handle the caller already
            // holds.
            IntPtr deviceRef = Native.VRDevicePlugin_createOpticalDiscDevice2(_nativeRef, handle);
            if (IntPtr.Zero == deviceRef)
            {
                return null;
            }

            return new VRDevice(deviceRef);
        }

        /// @included
        public VRDevice CreateFileSystemDevice(string path)
        {
            CheckDisposed();

            // The path is passed as null-terminated UTF-16 bytes, and a zero result becomes null
            // below.
            IntPtr deviceRef = Native.VRDevicePlugin_createFileSystemDevice(_nativeRef, Util.GetNativeBytesFromString(path));
            if (IntPtr.Zero == deviceRef)
            {
                return null;
            }

            return new VRDevice(deviceRef);
        }

        /// @included
        public Int16 APIRevision
        {
            get
            {
                CheckDisposed();

                // The native revision value is narrowed to 16 bits.
                return (Int16) Native.VRDevicePlugin_apiRevision(_nativeRef);
            }
        }

        /// @included
        public bool EnableTraceLog(string logFile, bool useExistingFile)
        {
            CheckDisposed();

            // The log path is sent as null-terminated UTF-16, and useExistingFile is passed
            // through as given.
            return Native.VRDevicePlugin_enableTraceLog(_nativeRef, Util.GetNativeBytesFromString(logFile), useExistingFile);
        }

        /// @included
        public void DisableTraceLog()
        {
            CheckDisposed();

            Native.VRDevicePlugin_disableTraceLog(_nativeRef);
        }

        /// @included
        public ErrorInfo Error
        {
            get
            {
                CheckDisposed();

                IntPtr nativeErrorInfo = Native.VRDevicePlugin_error(_nativeRef);
                // Every read passes the same ErrorInfo to CopyFromNative, so a reference returned
                // earlier is the same object.
                _errorInfo.CopyFromNative(nativeErrorInfo);

                return _errorInfo;
            }
        }


        /// @cond
        // private members

        private bool isDisposed
        {
            get
            {
                return IntPtr.Zero == _nativeRef;
            }
        }
        private void CheckDisposed()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(null);
            }
        }
        private void DisposeNative()
        {
            if (isDisposed)
            {
                return;
            }

            // The handle is zeroed after release, so repeated Dispose calls and the finalizer
            // return early.
            Native.Reference_release(_nativeRef);
            _nativeRef = IntPtr.Zero;
        }


        // IDisposable interface implementation

        private IntPtr _nativeRef;

        public void Dispose()
        {
            DisposeNative();
            // Nothing is left for the finalizer once the handle is released here.
            GC.SuppressFinalize(this);
        }
        ~VRDevicePlugin()
        {
            DisposeNative();
        }

        /// @endcond
    }
}
