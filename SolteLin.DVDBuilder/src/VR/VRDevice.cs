/*
 * Wraps one native recording target handed out by a plugin. It exposes the media state,
 * type-specific configuration, initialization, erasing and the error state. The object owns the
 * handle given to its constructor: Dispose or the finalizer releases it once and sets it to zero,
 * after which every public member throws ObjectDisposedException. VideoRecorder reads NativeRef to
 * copy the devices in its list into the native device list.
 */
using System;

namespace SolteLin.DVDBuilder.VR
{
    // Provides interface for VideoRecorder device configuration.
    public class VRDevice : IDisposable
    {
        /// @if cond
        internal VRDevice(IntPtr nativeRef)
        {
            // A zero handle is rejected at once rather than being taken for an already disposed
            // object.
            if (IntPtr.Zero == nativeRef)
            {
                throw new NullReferenceException("VRDevice inner object cannot be null");
            }

            _nativeRef = nativeRef;
        }

        /// <summary>
        /// This property skips CheckDisposed, so after Dispose it returns IntPtr.Zero instead of
        /// throwing.
        /// </summary>
        internal IntPtr NativeRef
        {
            get
            {
                return _nativeRef;
            }
        }
        /// @endif


        /// @included
        public long MediaFreeSpace
        {
            get
            {
                CheckDisposed();

                return Native.VRDevice_mediaFreeSpace(_nativeRef);
            }
        }

        /// @included
        public object Config
        {
            get
            {
                CheckDisposed();

                // The config pointer is fetched before Type is read; Type makes its own disposed
                // check and native call.
                IntPtr nativeConfig = Native.VRDevice_config(_nativeRef);
                // A new wrapper object is built on every read.
                switch (Type)
                {
                    case VRDeviceType.FileSystem:
                        // The config constructors throw NullReferenceException if the native call
                        // returned zero.
                        return new FileSystemDeviceConfig(nativeConfig);
                    case VRDeviceType.OpticalDisc:
                        return new OpticalDiscDeviceConfig(nativeConfig);
                    // Any other type value, such as 3, yields null, and the fetched pointer is not
                    // wrapped.
                    default:
                        return null;
                }
            }
        }

        /// @included
        public VRDeviceType Type
        {
            get
            {
                CheckDisposed();

                // The raw native integer is cast without a range check, which is how Config can
                // reach its default case.
                return (VRDeviceType)Native.VRDevice_type(_nativeRef);
            }
        }

        /// @included
        public bool Initialize()
        {
            CheckDisposed();

            // Returns the native success flag unchanged.
            return Native.VRDevice_initialize(_nativeRef);
        }

        /// @included
        public ErrorInfo Error
        {
            get
            {
                CheckDisposed();

                IntPtr nativeErrorInfo = Native.VRDevice_error(_nativeRef);
                // The returned ErrorInfo is one shared instance, passed to CopyFromNative again on
                // every read.
                _errorInfo.CopyFromNative(nativeErrorInfo);

                return _errorInfo;
            }
        }

        /// @included
        public bool MediaIsReWritable
        {
            get
            {
                CheckDisposed();

                return Native.VRDevice_mediaIsReWritable(_nativeRef);
            }
        }

        /// @included
        public bool MediaIsBlank
        {
            get
            {
                CheckDisposed();

                return Native.VRDevice_mediaIsBlank(_nativeRef);
            }
        }

        /// @included
        public bool EraseMedia()
        {
            CheckDisposed();

            return Native.VRDevice_eraseMedia(_nativeRef);
        }

        /// @included
        public bool NotifyOSFileSystemChanged()
        {
            CheckDisposed();

            return Native.VRDevice_notifyOSFileSystemChanged(_nativeRef);
        }


        /// @cond
        // private members

        private ErrorInfo _errorInfo = new ErrorInfo();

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

            // Clearing the handle after release keeps a second Dispose or a later finalizer from
            // releasing it again.
            Native.Reference_release(_nativeRef);
            _nativeRef = IntPtr.Zero;
        }


        // IDisposable interface implementation

        private IntPtr _nativeRef;

        public void Dispose()
        {
            DisposeNative();
            // Once the handle is released here the finalizer has no work, so it is suppressed.
            GC.SuppressFinalize(this);
        }
        ~VRDevice()
        {
            DisposeNative();
        }

        /// @endcond
    }
}
