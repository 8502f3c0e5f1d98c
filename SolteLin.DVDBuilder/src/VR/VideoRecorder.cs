using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace SolteLin.DVDBuilder.VR
{
    // Provides interface for configuring and controlling the Video Recorder.
    public class VideoRecorder : IDisposable
    {
        /// @cond
        // private member variables
        //
        private IntPtr _nativeRef;
        /// <summary>
        /// The owner holds a native handle. A zero handle means the object is disposed, and every
        /// public member checks this first.
        /// </summary>
        private ObservableList<VRDevice> _devices = new ObservableList<VRDevice>();
        private ErrorInfo _errorInfo = new ErrorInfo();
        private List<Title> _titles = new List<Title>();
        /// @endcond


        /// @included Constructor.
        public VideoRecorder()
        {
            // Released exactly once, in DisposeNative.
            _nativeRef = Native.dvdb_create_video_recorder();

            // Every change to the managed device list is mirrored into the native list.
            _devices.OnChanged += new System.EventHandler(_devices_OnChanged);
        }


        /// @included Starts the recording process.
        public bool Start()
        {
            CheckDisposed();

            return Native.VideoRecorder_start(_nativeRef);
        }


        /// @included Starts the recording process in a non-blocking way.
        public bool StartAsync()
        {
            CheckDisposed();

            return Native.VideoRecorder_startAsync(_nativeRef);
        }

        /// @included Prepares the media for writing.
        public bool PrepareMedia()
        {
            CheckDisposed();

            return Native.VideoRecorder_prepareMedia(_nativeRef);
        }

        /// @included Stops the recording process that was started by Start method.
        public bool Stop()
        {
            CheckDisposed();

            return Native.VideoRecorder_stop(_nativeRef);
        }


        /// @included Writes the given data to an encoded stream. 
        public bool Write(IntPtr dataPtr, int dataSize)
        {
            CheckDisposed();

            return Native.VideoRecorder_write(_nativeRef, dataPtr, dataSize);
        }


        /// @included Writes the given data to an encoded stream. 
        public bool Write(byte[] data)
        {
            CheckDisposed();
            // Pinned so the GC cannot move the array while native code reads it.
            GCHandle pinHandle = GCHandle.Alloc(data, GCHandleType.Pinned);

            bool result = Native.VideoRecorder_write(_nativeRef, pinHandle.AddrOfPinnedObject(), data.Length);
            pinHandle.Free();

            return result;            
        }


        /// @included List of currently plugged VR devices.
        public IList<VRDevice> Devices
        {
            get
            {
                CheckDisposed();
                
                return _devices;
            }
        }

        /// @cond
        // private method supporting Devices property
        private void _devices_OnChanged(object sender, EventArgs e)
        {
            // The native list is rebuilt from scratch on each change. Its order and content then
            // always match _devices.
            IntPtr nativeList = Native.VideoRecorder_devices(_nativeRef);
            Native.VRDeviceList_clear(nativeList);
            foreach (VRDevice device in _devices)
            {
                Native.VRDeviceList_add(nativeList, device.NativeRef);
            }
        }
        /// @endcond

        /// @included Last error description.
        public ErrorInfo Error
        {
            get
            {
                CheckDisposed();

                IntPtr nativeErrorInfo = Native.VideoRecorder_error(_nativeRef);
                // The same ErrorInfo instance is refilled on every read. A reference returned
                // earlier therefore changes too.
                _errorInfo.CopyFromNative(nativeErrorInfo);

                return _errorInfo;
            }
        }


        /// @included
        public VRDevicePlugin LoadDevicePlugin(string path)
        {
            CheckDisposed();

            // The path is passed as NUL-terminated UTF-16 bytes. A zero plugin reference yields
            // null, not an exception.
            IntPtr pluginRef = Native.VideoRecorder_loadDevicePlugin(_nativeRef, Util.GetNativeBytesFromString(path));
            if (IntPtr.Zero == pluginRef)
            {
                return null;
            }

            return new VRDevicePlugin(pluginRef);
        }


        /// @included Finalizes the recorded DVD.
        public bool FinalizeMedia()
        {
            CheckDisposed();

            return Native.VideoRecorder_finalizeMedia(_nativeRef);
        }


        /// @included Indicated if finalize is supported.
        public bool IsFinalizeSupported
        {
            get
            {
                CheckDisposed();
                
                return Native.VideoRecorder_finalizeSupported(_nativeRef);
            }
        }


        /// @included Indicates if DVD media finalization was successful.
        public bool IsFinalized
        {
            get
            {
                CheckDisposed();

                return Native.VideoRecorder_finalized(_nativeRef);
            }
        }
        /// <summary>
        /// Per-device form of IsFinalized.
        /// </summary>
        public bool GetIsFinalized(int deviceIndex)
        {
            CheckDisposed();

            return Native.VideoRecorder_finalized2(_nativeRef, deviceIndex);
        }


        /// @included Current free space left on DVD media (in bytes).
        public long MediaFreeSpace
        {
            get
            {
                CheckDisposed();

                return Native.VideoRecorder_mediaFreeSpace(_nativeRef);
            }
        }
        /// <summary>
        /// Per-device form of MediaFreeSpace.
        /// </summary>
        public long GetMediaFreeSpace(int deviceIndex)
        {
            CheckDisposed();

            return Native.VideoRecorder_mediaFreeSpace2(_nativeRef, deviceIndex);
        }

        /// @included Current average bitrate.
        public int AverageBitrate
        {
            get
            {
                CheckDisposed();

                return Native.VideoRecorder_averageBitrate(_nativeRef);
            }
        }

        /// @cond
        // Fills up the _titles list.
        private void FillTitles(int deviceIndex)
        {
            // Replaced rather than cleared. A read-only view handed out earlier keeps wrapping the
            // old list and is not changed by this call.
            _titles = new List<Title>();

            IntPtr nativeTitles = Native.VideoRecorder_titles(_nativeRef, deviceIndex);
            if (IntPtr.Zero == nativeTitles)
            {
                return;
            }

            int nrOfTitles = Native.TitleEnum_count(nativeTitles);

            for (int i = 0; i < nrOfTitles; ++i)
            {
                IntPtr nativeTitle = Native.TitleEnum_item(nativeTitles, i);
                if (IntPtr.Zero == nativeTitle)
                {
                    // Null entries are skipped, and titles that fail to copy are dropped. The
                    // result can therefore hold fewer items than TitleEnum_count.
                    continue;
                }

                Title title = new Title();
                if (title.CopyFromNative(nativeTitle))
                {
                    _titles.Add(title);
                }
            }
        }
        /// @endcond

        /// @included Returns the list of titles recorded on the given device.
        public IList<Title> GetTitles(int deviceIndex)
        {
            CheckDisposed();

            FillTitles(deviceIndex);

            // Callers get a read-only wrapper, so they cannot alter _titles.
            return _titles.AsReadOnly();
        }

        /// @included
        public ErrorInfo GetDeviceError(int deviceIndex)
        {
            CheckDisposed();

            IntPtr nativeErrorInfo = Native.VideoRecorder_deviceError(_nativeRef, deviceIndex);
            ErrorInfo errorInfo = new ErrorInfo();
            // Returns null when the native error cannot be copied.
            if (!errorInfo.CopyFromNative(nativeErrorInfo))
            {
                return null;
            }

            return errorInfo;
        }

        /// @included Indicates whether a mux buffer underflow will trigger error and stop writing operation or not
        public bool AllowMuxBufferUnderflow
        {
            get
            {
                CheckDisposed();   
                
                return Native.VideoRecorder_allowMuxBufferUnderflow(_nativeRef);
            }

            set
            {
                CheckDisposed();

                Native.VideoRecorder_setAllowMuxBufferUnderflow(_nativeRef, value);
            }
        }
        
        /// @cond
        // private methods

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
            
            // Zeroing the handle after release makes a later Dispose or the finalizer a no-op.
            Native.Reference_release(_nativeRef);
            _nativeRef = IntPtr.Zero;
        }


        // IDisposable interface implementation

        public void Dispose()
        {
            DisposeNative();
            // The native handle is already released, so the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }
        ~VideoRecorder()
        {
            // Releases the native handle only when Dispose was never called.
            DisposeNative();
        }

        /// @endcond
    }
}
