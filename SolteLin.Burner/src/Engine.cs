/*
 * Wraps the native burner engine handle and turns its device and media notifications into .NET
 * events. The public constructor creates a native engine and prepares one callback record whose
 * delegates forward to OnNativeDeviceChange and OnNativeMediaChange. That record is handed to the
 * native engine only when the first handler subscribes to either event, and it is withdrawn once
 * both events are empty. Initialize and Shutdown delegate to the native engine, and the two Create
 * methods wrap native device objects, returning null on a zero pointer. Disposal or finalization
 * unregisters the callbacks, releases the native engine and zeroes the handle, after which members
 * that call CheckDisposed throw ObjectDisposedException.
 */
using System;
using System.Runtime.InteropServices;

namespace SolteLin.Burner
{
    /// <summary>
    /// Carries the values of one native device notification unchanged. The fields are public and
    /// writable, so every subscribed handler receives and can alter the same instance.
    /// </summary>
    public class EngineDeviceChangeEventArgs
        : System.EventArgs
    {
        public string DevicePath;
        public int DeviceIndex;
        public bool Arrival;
    }

    public class EngineMediaChangeEventArgs
        : System.EventArgs
    {
        public string DevicePath;
        public int DeviceIndex;
        public bool Arrival;
    };

    public class Engine
        : System.IDisposable
    {
        private IntPtr _nativeRef;
        /// <summary>
        /// Held in a field so the delegates inside stay reachable while native code may call them.
        /// A delegate passed to native code and then collected would leave the native side calling
        /// into freed memory.
        /// </summary>
        private NativeAPI.EngineCallbackC _nativeCallback;
        /// <summary>
        /// One shared instance is refilled on each read of Error, so earlier results are
        /// overwritten.
        /// </summary>
        private ErrorInfo _errorInfo = new ErrorInfo();

        public Engine()
        {
            _nativeRef = NativeAPI.CreateEngine();

            // The callback record is built here but not registered. The add accessors of the two
            // events register it.
            _nativeCallback = new NativeAPI.EngineCallbackC();
            _nativeCallback.onDeviceChange = new NativeAPI.EngineCallback_onDeviceChange(OnNativeDeviceChange);
            _nativeCallback.onMediaChange = new NativeAPI.EngineCallback_onMediaChange(OnNativeMediaChange);
        }

        bool isDisposed
        {
            get
            {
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

            // Callbacks are cleared first and the engine released second, and the zeroed handle
            // makes any later call return at the check above.
            NativeAPI.Engine_setCallback(_nativeRef, null);
            NativeAPI.Engine_release(_nativeRef);
            _nativeRef = System.IntPtr.Zero;
        }

        private void OnNativeDeviceChange(
            [MarshalAs(UnmanagedType.LPWStr)]string devicePath, 
            int deviceIndex, 
            [MarshalAs(UnmanagedType.Bool)] bool arrival,
            IntPtr context)
        {
            // Copying the event to a local means that a handler removed between the null check and
            // the call cannot leave a null delegate being invoked.
            EventHandler<EngineDeviceChangeEventArgs> handler = _onDeviceChange;
            if (null != handler)
            {

                EngineDeviceChangeEventArgs args = new EngineDeviceChangeEventArgs();
                args.Arrival = arrival;
                args.DeviceIndex = deviceIndex;
                args.DevicePath = devicePath;

                handler(this, args);

            }
        }

        private void OnNativeMediaChange(
            [MarshalAs(UnmanagedType.LPWStr)]string devicePath,
            int deviceIndex,
            [MarshalAs(UnmanagedType.Bool)] bool arrival,
            IntPtr context)
        {
            EventHandler<EngineMediaChangeEventArgs> handler = _onMediaChange;
            if (null != handler)
            {
                EngineMediaChangeEventArgs args = new EngineMediaChangeEventArgs();
                args.Arrival = arrival;
                args.DeviceIndex = deviceIndex;
                args.DevicePath = devicePath;

                handler(this, args);
            }
        }

        /// <summary>
        /// Dispose function according to Microsoft's pattern
        /// </summary>
        public void Dispose()
        {
            // Dropping the callback record after native release lets its delegates be collected.
            // The finalizer path skips this step and only releases the native engine.
            DisposeNative();
            _nativeCallback = null;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~Engine()
        {
            DisposeNative();
        }

        /// <summary>
        /// Get or Set native reference. 
        /// </summary>
        internal IntPtr NativeRef
        {
            get { return _nativeRef; }
            set { _nativeRef = value; }
        }

        internal static Engine FromNative(IntPtr nativeEngine)
        {
            if (System.IntPtr.Zero == nativeEngine)
            {
                return null;
            }

            // The constructor always creates its own native engine, so that engine is released at
            // once and the supplied pointer is adopted in its place. The wrapper then owns
            // nativeEngine and releases it on disposal.
            Engine engine = new Engine();
            NativeAPI.Engine_release(engine.NativeRef);
            engine.NativeRef = nativeEngine;
            return engine;
        }

        /// <summary>
        /// Get status about last operation.
        /// </summary>
        public ErrorInfo Error
        {
            get
            {
                CheckDisposed();
                // If the native engine returns a zero error pointer, CopyFromNative leaves the
                // previous values in place. Callers that need to keep a result should Clone it.
                IntPtr nativeError = NativeAPI.Engine_error(_nativeRef);
                _errorInfo.CopyFromNative(nativeError);
                return _errorInfo;
            }
        }

        /// <summary>
        /// Initialize the SolteLin Burner engine.
        /// </summary>
        public bool Initialize()
        {
            CheckDisposed();
            return NativeAPI.Engine_initialize(_nativeRef);
        }

        /// <summary>
        /// Shutdown the SolteLin Burner engine.
        /// </summary>
        public void Shutdown()
        {
            CheckDisposed();
            NativeAPI.Engine_shutdown(_nativeRef);
        }

        /// <summary>
        /// Create a device enumerator object and enumerate all devices.
        /// </summary>
        public DeviceEnumerator CreateDeviceEnumerator()
        {
            CheckDisposed();
            IntPtr nativeEnumerator = NativeAPI.Engine_createDeviceEnumerator(_nativeRef);
            if (System.IntPtr.Zero == nativeEnumerator)
            {
                return null;
            }

            return DeviceEnumerator.FromNative(nativeEnumerator);
        }

        /// <summary>
        /// Create a device object using the device handle (only for advanced programming).
        /// </summary>
        /// <remarks>Device objects created by this call don't have any device paths.</remarks>
        public Device CreateDeviceFromHandle(IntPtr handle)
        {
            CheckDisposed();
            IntPtr nativeDevice = NativeAPI.Engine_createDeviceFromHandle(_nativeRef, handle);

            if (System.IntPtr.Zero == nativeDevice)
            {
                return null;
            }

            return Device.FromNative(nativeDevice);
        }

        private event EventHandler<EngineDeviceChangeEventArgs> _onDeviceChange;
        /// <summary>
        /// Event that is raised whenever a device is plugged in or removed.
        /// </summary>
        public event EventHandler<EngineDeviceChangeEventArgs> OnDeviceChange
        {
            add
            {
                // The native callback is registered only when neither event has a handler yet, so
                // it is set once, for the first subscriber. For example, adding a device handler
                // registers it, a later media handler adds nothing, and the callback is withdrawn
                // only after both handlers are removed.
                if(null == _onDeviceChange && null == _onMediaChange)
                {
                    NativeAPI.Engine_setCallback(_nativeRef, _nativeCallback);
                }
                _onDeviceChange += value;
            }
            remove
            {
                _onDeviceChange -= value;
                // Unregistering waits until both events are empty, because the single callback
                // record serves both events.
                if (null == _onDeviceChange && null == _onMediaChange)
                {
                    NativeAPI.Engine_setCallback(_nativeRef, null);
                }
            }
        }

        private event EventHandler<EngineMediaChangeEventArgs> _onMediaChange;
        /// <summary>
        /// Event that is raised whenever media is inserted or removed into a device.
        /// </summary>
        public event EventHandler<EngineMediaChangeEventArgs> OnMediaChange
        {
            add
            {
                if (null == _onDeviceChange && null == _onMediaChange)
                {
                    NativeAPI.Engine_setCallback(_nativeRef, _nativeCallback);
                }

                _onMediaChange += value;
            }
            remove
            {
                _onMediaChange -= value;

                if (null == _onDeviceChange && null == _onMediaChange)
                {
                    NativeAPI.Engine_setCallback(_nativeRef, null);
                }
            }
        }
    }
}
