using System;
using System.Runtime.InteropServices;

namespace SolteLin.Burner
{
    /// <summary>
    /// <b>BlockDevice</b> is a class to set up a CD-ROM device and interface to it via a 
    /// file system interface.  
    /// 
    /// You can use a <see cref='SolteLin.Burner.BlockDevice'/> in <see cref='SolteLin.Burner.DataCD'/> 
    /// and <see cref='SolteLin.Burner.AudioCD'/> burning to append to the written image.  You must use same 
    /// device as the write object for reference since a new <see cref='SolteLin.Burner.Device'/> object may not refer 
    /// to the same native device.
    /// </summary>
    public class BlockDevice : IDisposable
    {
        /// <summary>
        /// IntPtr.Zero here also marks this object as disposed; isDisposed reads nothing else.
        /// </summary>
        private IntPtr _nativeRef;
        private Device _device;
        /// <summary>
        /// One ErrorInfo instance is reused. Every read of Error refills it, so references taken
        /// earlier see the newer values.
        /// </summary>
        private ErrorInfo _errorInfo = new ErrorInfo();

        public BlockDevice()
        {
            _nativeRef = NativeAPI.CreateBlockDevice();
            _device = null;
            SimulateBurn = false;
        }

        #region IDisposable implementation

        private bool isDisposed
        {
            get { return IntPtr.Zero == _nativeRef; }
        } 

        private void CheckDisposed()
        {
            if (isDisposed)
            {
                // A null object name is passed to the exception.
                throw new ObjectDisposedException(null);
            }
        }


        /// <summary>
        /// Calling this twice is harmless. Zeroing the handle after release stops the finalizer
        /// from releasing a handle that Dispose already freed.
        /// </summary>
        private void DisposeNative()
        {
            if (isDisposed)
            {
                return;
            }

            NativeAPI.BlockDevice_release(_nativeRef);
            _nativeRef = IntPtr.Zero;
        }

        /// <summary>
        /// Finalization is suppressed because the native handle has already been released here.
        /// </summary>
        public void Dispose()
        {
            DisposeNative();

            _device = null;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer releases only the native handle. It leaves _device alone, since other
        /// managed objects may already have been finalized.
        /// </summary>
        ~BlockDevice()
        {
            DisposeNative();
        }

        #endregion


        /// <summary>
        /// Setting this to IntPtr.Zero makes the object count as disposed without
        /// BlockDevice_release being called.
        /// </summary>
        internal IntPtr NativeRef
        {
            get { return _nativeRef; }
            set { _nativeRef = value; }
        }

        /// <summary>
        /// Getter / setter for the <see cref='SolteLin.Burner.Device'/> used by
        /// the BlockDevice object.
        /// </summary>
        /// <remarks>
        /// This must be set to the device you are burning to prior to finalizing.
        /// This <see cref='SolteLin.Burner.Device'/> must not be disposed until after
        /// both the block device and any burning objects have been disposed.
        /// </remarks>
        public Device Device
        {
            get { return _device; }

            set 
            {
                // The disposed check runs before _device is assigned, so a disposed object keeps
                // its old managed reference.
                CheckDisposed();
                _device = value;
                // A null Device is passed to native code as IntPtr.Zero.
                IntPtr nativeDevice = IntPtr.Zero;
                if (_device != null)
                {
                    nativeDevice = _device.NativeRef;
                }
                
                NativeAPI.BlockDevice_setDevice(_nativeRef, nativeDevice); 
            }
        }

        public bool SimulateBurn { get; set; }

        /// <summary>
        /// Open the written image for read and write using automatic detection of
        /// where to start the write.  This may take a long time depending on the 
        /// write media.
        /// </summary>
        /// <returns><b>true</b> if succesfull, otherwise <b>false</b></returns>
        /// <remarks>
        /// This function determines the last written address on the image so that 
        /// new tracks and/or sessions can be appended to the end of the last track.
        /// This determination may take a few seconds on CD-ROM media and more than
        /// a minute on DVD and HD-DVD media.
        /// </remarks>
        public bool Open()
        {
            // These defaults are Write plus Format, with -1 for the start address, the same as
            // Open(flags) uses.
            return Open(BlockDeviceOpenFlags.Write | BlockDeviceOpenFlags.Format, -1);
        }

        /// <summary>
        /// Open the written image for read using automatic detection of where to start the write.
        /// </summary>
        /// <param name="openFlags">
        /// Use BlockDeviceOpenFlags.Write|BlockDeviceOpenFlags.Format for an empty disc.
        /// Use BlockDeviceOpenFlags.Write for a closed session.
        /// Use BlockDeviceOpenFlags.Write|BlockDeviceOpenFlags.ReOpen to write a new session to a rewritable CD before it is blanked. 
        /// </param>
        /// <returns><b>true</b> if succesfull, otherwise <b>false</b></returns>
        /// <remarks>
        /// This function determines the last written address on the image so that 
        /// new tracks and/or sessions can be appended to the end of the last track.
        /// This determination may take a few seconds on CD-ROM media and more than
        /// a minute on DVD and HD-DVD media.
        /// </remarks>
        public bool Open(BlockDeviceOpenFlags openFlags)
        {
            return Open(openFlags, -1);
        }

        /// <summary>
        /// Open the written image for read using a user defined write start point
        /// </summary>
        /// <param name="openFlags">
        /// Use BlockDeviceOpenFlags.Write|BlockDeviceOpenFlags.Format for an empty disc.
        /// Use BlockDeviceOpenFlags.Write for a closed session.
        /// Use BlockDeviceOpenFlags.Write|BlockDeviceOpenFlags.ReOpen to write a new session to a rewritable CD before it is blanked. 
        /// </param>
        /// <param name="startAddress">
        /// The Logical Block Address at which to start the new write.  This must be of equal or greater LBA than the
        /// session or track on which you are writing. Using -1 for this value skips the detection process.
        /// </param>
        /// <returns><b>true</b> if succesfull, otherwise <b>false</b></returns>
        public bool Open(BlockDeviceOpenFlags openFlags, int startAddress)
        {
            CheckDisposed();
            return NativeAPI.BlockDevice_open(_nativeRef, 
                                              (int)openFlags, 
                                              startAddress);
        }

        /// <summary>
        /// Closes the <see cref='SolteLin.Burner.BlockDevice'/>.
        /// </summary>
        /// <returns><b>true</b> if succesfull, otherwise <b>false</b></returns>
        public bool Close()
        {
            CheckDisposed();
            return NativeAPI.BlockDevice_close(_nativeRef);
        }

        /// <summary>
        /// Gets the current address at which the next write to the device
        /// will occur.
        /// </summary>
        public int WriteAddress
        {
            get 
            {
                CheckDisposed();
                return NativeAPI.BlockDevice_writeAddress(_nativeRef);
            }
        }

        /// <summary>
        /// Write data to the device.
        /// </summary>
        /// <param name="data"> The data to be written. </param>
        /// <param name="offset">
        /// The zero-based byte offset in data at which to begin copying bytes to the device.
        /// </param>
        /// <param name="dataLength"> The number of bytes to write to the device. </param>
        /// <returns><b>true</b> if succesfull, otherwise <b>false</b></returns>
        /// <remarks>
        /// The size of the write must be a multiple of one sector (2048 bytes in data bytes) unless the flag is set in 
        /// the open call to BlockDeviceOpenFlags.AllowUnalignedOffset|BlockDeviceOpenFlags.AllowUnalignedSize.
        /// </remarks>
        public bool Write(byte[] data, int offset, int dataLength)
        {
            // If data is null, data is empty, offset is negative, or offset + dataLength runs past
            // the end of data, nothing is pinned and the native write gets IntPtr.Zero with the
            // requested length.
            CheckDisposed();
            GCHandle pinData = new GCHandle();

            IntPtr nativeBuffer = IntPtr.Zero;
            if ((data != null) &&
                (data.Length > 0) &&
                (0 <= offset) &&
                (data.Length >= offset + dataLength))
            {
                // The array is pinned so the GC cannot move it while native code reads from the
                // address taken at offset.
                pinData = GCHandle.Alloc(data, GCHandleType.Pinned);
                nativeBuffer = Marshal.UnsafeAddrOfPinnedArrayElement(data, offset);
            }

            bool result = NativeAPI.BlockDevice_write(_nativeRef,
                                                      nativeBuffer,
                                                      (UInt32)dataLength);

            // A default GCHandle has IsAllocated false, so the handle is freed only when it was
            // pinned above. The pointer is good only during the native call.
            if (pinData.IsAllocated)
            {
                pinData.Free();
            }

            return result;
        }

        /// <summary>
        /// Replaced by BlockDevice.Write(byte []data, Int32 offset, Int32 dataLength)
        /// </summary>
        /// <remarks>
        /// Write data to the device.
        /// </remarks>
        [Obsolete("Replaced by BlockDevice.Write(byte []data, Int32 offset, Int32 dataLength)")]
        public bool Write(byte[] data, int dataLength, ref int bytesWritten)
        {
            // This always writes from offset 0. bytesWritten is set only on success; on failure it
            // keeps the caller's value.
            bool result = Write(data, 0, dataLength);
            if (result)
            {
                bytesWritten = dataLength;
            }

            return result;
        }

        /// <summary>
        /// Finalize the disc image so that it can be used in play back devices
        /// </summary>
        /// <param name="fileSystemLayout">
        /// This is only used if BlockDeviceOpenFlags.Format is used.  This provides the layout of the 
        /// folders and files on the open disc image.
        /// </param>
        /// <param name="volumeLabel">
        /// The volume label to use if the disc is an empty disc.  This is the name that appears on most
        /// disc libraries and the file browsers when the disc is inserted.
        /// </param>
        /// <param name="closeTrack">
        /// <b>true</b> to close the current track, <b>false</b> to leave it open.
        /// For future interactive writes this should be <b>false</b>.
        /// </param>
        /// <param name="closeSession">
        /// <b>true</b> to close the current session, <b>false</b> to leave it open.
        /// For future interactive writes this should be <b>false</b>.
        /// </param>
        /// <param name="closeDisc">
        /// <b>true</b> to close the disc, <b>false</b> to leave it open.
        /// For future interactive writes this should be <b>false</b>.
        /// </param>
        /// <param name="dismount">
        /// <b>true</b> to dismount the image
        /// </param>
        /// <returns><b>true</b> if successfull, otherwise <b>false</b></returns>
        public bool FinalizeDisc(DataFile fileSystemLayout,
                                 String volumeLabel,
                                 bool closeTrack,
                                 bool closeSession,
                                 bool closeDisc,
                                 bool dismount)
        {
            CheckDisposed();
            // The layout is converted to native form for this call only and released after it. A
            // null layout is sent as IntPtr.Zero.
            IntPtr nativeLayout = IntPtr.Zero;
            if (fileSystemLayout != null)
            {
                nativeLayout = fileSystemLayout.ToNative();
            }

            bool result = NativeAPI.BlockDevice_finalizeDisc(_nativeRef,
                                                             nativeLayout,
                                                             volumeLabel,
                                                             closeTrack,
                                                             closeSession,
                                                             closeDisc,
                                                             dismount);
            // This keeps the managed layout reachable until the native call has returned.
            GC.KeepAlive(fileSystemLayout);

            // The native layout is released only when one was created above.
            if (IntPtr.Zero != nativeLayout)
            {
                NativeAPI.DataFile_release(nativeLayout);
            }

            return result;
        }
        
        public bool IsFinalized
        {
            get 
            {
                CheckDisposed();
                return NativeAPI.BlockDevice_isFinalized(_nativeRef);
            }
        }

        public string TempDiscID
        {
            get
            {
                CheckDisposed();
                return NativeAPI.BlockDevice_tempDiscIDString(_nativeRef);
            }

            set
            {
                CheckDisposed();
                NativeAPI.BlockDevice_setTempDiscID(_nativeRef, value);
            }
        }

        /// <summary>
        /// Use this to get detailed information if an error occured on the last executed action.  This includes
        /// text describing the error, the last executed action, and error code, a severity.
        /// </summary>
        /// <remarks>
        /// Depending on the error this information may not help in the error resolution process.  Check
        /// that you are using the latest version of the library as well.
        /// </remarks>
        public ErrorInfo Error
        {
            get
            {
                CheckDisposed();
                // The error is fetched from native code on every read. It is not cached between
                // actions.
                IntPtr nativeErrorInfo = NativeAPI.BlockDevice_error(_nativeRef);
                _errorInfo.CopyFromNative(nativeErrorInfo);

                return _errorInfo;
            }
        }
    }
}
