namespace SolteLin.Burner
{
    using global::System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Represents optical drive and provides notification on burning action.
    /// </summary>
    public class Device : IDisposable
    {
        /// <summary>
        /// Reference to native burn device.
        /// </summary>
        private IntPtr _nativeRef;

        /// <summary>
        /// Callbacks.
        /// </summary>
        private NativeAPI.DeviceCallback_C _nativeCallback;

        /// <summary>
        /// The Error getter refills this one instance on every read, so a reference kept from an
        /// earlier read changes along with it.
        /// </summary>
        private ErrorInfo _errorInfo = new ErrorInfo();

        #region .ctor

        /// <summary>
        /// Device constructor.
        /// </summary>
        /// <param name="nativeDevice">Native device object reference.</param>
        private Device(IntPtr nativeDevice)
        {
            // Only FromNative calls this constructor. The delegates are held in the
            // _nativeCallback field so the garbage collector keeps them alive while the native
            // device can still call them. Dispose drops that field only after the callback has
            // been unregistered. All delegates are assigned before registration, so the native
            // side never receives a partly filled set. A zero handle skips registration.
            _nativeRef = nativeDevice;
            _nativeCallback = new NativeAPI.DeviceCallback_C();
            _nativeCallback.onContinueReading = OnNativeContinueReading;
            _nativeCallback.onEraseProgress = OnNativeEraseProgress;
            _nativeCallback.onFormatProgress = OnNativeFormatProgress;
            _nativeCallback.onRead = OnNativeRead;
            _nativeCallback.onWriteLeadIn = OnNativeWriteLeadIn;
            _nativeCallback.onWriteLeadOut = OnNativeWriteLeadOut;

            if (IntPtr.Zero != nativeDevice)
            {
                NativeAPI.Device_setCallback(_nativeRef, _nativeCallback);
            }
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Checks whether object is disposed.
        /// </summary>
        private bool isDisposed
        {
            get
            {
                // Disposal is tracked only through the handle. A zero handle counts as disposed,
                // whether it came from DisposeNative or from the NativeRef setter.
                if (IntPtr.Zero == _nativeRef)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Throws if the object is disposed.
        /// </summary>
        private void CheckDisposed()
        {
            // Members that query the native device call this first. The descriptive values cached
            // by FromNative do not.
            if (isDisposed)
                throw new ObjectDisposedException(null);
        }

        /// <summary>
        /// Disposes native object if not done already.
        /// </summary>
        private void DisposeNative()
        {
            // Repeated calls return at once, so the handle is released only once.
            if (isDisposed) return;

            // "Unsubscribe" callbacks.
            NativeAPI.Device_setCallback(_nativeRef, null);
            // Callbacks are unregistered before the release, so no native event reaches this
            // object while or after the handle is freed. Zeroing the handle afterwards makes every
            // later CheckDisposed throw.
            NativeAPI.Device_release(_nativeRef);

            _nativeRef = IntPtr.Zero;
        }
        #endregion

        #region Native Callbacks

        /// <summary>
        /// Handler for native continue reading event.
        /// </summary>
        /// <param name="context">User defined context just to fulfil native call signature.</param>
        /// <returns>True or false.</returns>
        private bool OnNativeContinueReading(IntPtr context)
        {
            // The handler is copied to a local before the null check, so an unsubscribe on another
            // thread between the check and the call cannot cause a NullReferenceException. The
            // other callbacks below use the same pattern.
            EventHandler<DeviceContinueEventArgs> onVerifyingHandler = this.OnContinueRead;

            if (onVerifyingHandler != null)
            {
                DeviceContinueEventArgs eventArgs = new DeviceContinueEventArgs();
                onVerifyingHandler(this, eventArgs);
                // All subscribers share one args object, so the Continue value left by the last
                // subscriber decides whether reading goes on.
                return eventArgs.Continue;
            }

            // With no subscriber, reading always continues.
            return true;
        }

        /// <summary>
        /// Handler for native Erasing event.
        /// </summary>
        /// <param name="progress">Erasing progress.</param>
        /// <param name="context">User defined context just to fulfil native call signature.</param>
        private void OnNativeEraseProgress(double progress, IntPtr context)
        {
            EventHandler<DeviceEraseEventArgs> onEraseHandler = this.OnErase;

            if (onEraseHandler != null)
            {
                DeviceEraseEventArgs eventArgs = new DeviceEraseEventArgs(progress);
                onEraseHandler(this, eventArgs);
            }
        }

        /// <summary>
        /// Handler for native Formatting event.
        /// </summary>
        /// <param name="progress">Formatting progress.</param>
        /// <param name="context">User defined context just to fulfil native call signature.</param>
        private void OnNativeFormatProgress(double progress, IntPtr context)
        {
            EventHandler<DeviceFormatEventArgs> onFormatHandler = this.OnFormat;

            if (onFormatHandler != null)
            {
                DeviceFormatEventArgs eventArgs = new DeviceFormatEventArgs(progress);
                onFormatHandler(this, eventArgs);
            }
        }

        /// <summary>
        /// Handler for native reading event.
        /// </summary>
        /// <param name="startLba">Start LBA.</param>
        /// <param name="endLba">End LBA.</param>
        /// <param name="currentLba">Current LBA.</param>
        /// <param name="blocks">Number of blocks.</param>
        /// <param name="context">User defined context just to fulfil native call signature.</param>
        private void OnNativeRead(int startLba, int endLba, int currentLba, uint blocks, IntPtr context)
        {
            EventHandler<DeviceReadEventArgs> onReadingHandler = this.OnRead;

            if (onReadingHandler != null)
            {
                // The unsigned block count is cast to int. In an unchecked context, values above
                // int.MaxValue come out negative; for example, 4294967295 becomes -1.
                DeviceReadEventArgs eventArgs = new DeviceReadEventArgs(startLba, endLba, currentLba, (int)blocks);
                onReadingHandler(this, eventArgs);
            }
        }

        /// <summary>
        /// Handler for native Writing Lead-In event.
        /// </summary>
        /// <param name="blocks">Current LBA.</param>
        /// <param name="allBlocks">Number of blocks.</param>
        /// <param name="context">User defined context just to fulfil native call signature.</param>
        private void OnNativeWriteLeadIn(uint blocks, uint allBlocks, IntPtr context)
        {
            EventHandler<DeviceWriteLeadInEventArgs> onWriteLeadInHandler = this.OnWriteLeadIn;

            if (onWriteLeadInHandler != null)
            {
                // The same unchecked uint-to-int casts as in OnNativeRead apply to both counts.
                DeviceWriteLeadInEventArgs eventArgs = new DeviceWriteLeadInEventArgs((int)blocks, (int)allBlocks);
                onWriteLeadInHandler(this, eventArgs);
            }
        }

        /// <summary>
        /// Handler for native Writing Lead-Out event.
        /// </summary>
        /// <param name="blocks">Current LBA.</param>
        /// <param name="allBlocks">Number of blocks.</param>
        /// <param name="context">User defined context just to fulfil native call signature.</param>
        private void OnNativeWriteLeadOut(uint blocks, uint allBlocks, IntPtr context)
        {
            EventHandler<DeviceWriteLeadOutEventArgs> onWriteLeadOutHandler = this.OnWriteLeadOut;

            if (onWriteLeadOutHandler != null)
            {
                // The same unchecked uint-to-int casts as in OnNativeRead apply to both counts.
                DeviceWriteLeadOutEventArgs eventArgs = new DeviceWriteLeadOutEventArgs((int)blocks, (int)allBlocks);
                onWriteLeadOutHandler(this, eventArgs);
            }
        }

        #endregion

        /// <summary>
        /// Releases the native device first, then drops the callback holder, then suppresses the
        /// finalizer, which would only repeat DisposeNative.
        /// </summary>
        public void Dispose()
        {
            DisposeNative();
            _nativeCallback = null;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only when Dispose was never called. It releases the handle but leaves
        /// _nativeCallback in place.
        /// </summary>
        ~Device()
        {
            DisposeNative();
        }

        /// <summary>
        /// The setter swaps the handle without releasing the old one and without registering
        /// callbacks on the new one. Setting it to zero makes the object report itself as disposed.
        /// </summary>
        internal IntPtr NativeRef
        {
            set { _nativeRef = value; }
            get { return _nativeRef; }
        }

        #region Static methods

        /// <summary>
        /// A zero handle yields null instead of a Device. Description, Vendor, ProductId, Revision,
        /// VendorSpecificInfo, ScsiAddress, InternalCacheCapacity, the three feature objects and
        /// SystemPath are copied once here. Refresh does not update them, and they stay readable
        /// after Dispose because they skip CheckDisposed.
        /// </summary>
        internal static Device FromNative(IntPtr nativeDevice)
        {
            if (nativeDevice == IntPtr.Zero) return null;

            Device device = new Device(nativeDevice);
            device.Description = NativeAPI.Device_descriptionString(nativeDevice);
            device.Vendor = NativeAPI.Device_vendorString(nativeDevice);
            device.ProductId = NativeAPI.Device_productIdString(nativeDevice);
            device.Revision = NativeAPI.Device_revisionString(nativeDevice);
            device.VendorSpecificInfo = NativeAPI.Device_vendorSpecificString(nativeDevice);
            device.ScsiAddress = NativeAPI.Device_scsiAddressString(nativeDevice);
            device.InternalCacheCapacity = NativeAPI.Device_internalCacheCapacity(nativeDevice);

            // Each feature object is null when the native device returns a zero handle for it, so
            // callers have to check before use.
            IntPtr bdFeatures = NativeAPI.Device_bdFeatures(nativeDevice);
            if (IntPtr.Zero != bdFeatures)
            {
                device.BDFeatures = new BDFeatures(bdFeatures);
            }
            else
            {
                device.BDFeatures = null;
            }

            IntPtr dvdFeatures = NativeAPI.Device_dvdFeatures(nativeDevice);
            if (IntPtr.Zero != dvdFeatures)
            {
                device.DVDFeatures = new DVDFeatures(dvdFeatures);
            }
            else
            {
                device.DVDFeatures = null;
            }

            IntPtr cdFeatures = NativeAPI.Device_cdFeatures(nativeDevice);
            if (IntPtr.Zero != cdFeatures)
            {
                device.CDFeatures = new CDFeatures(cdFeatures);
            }
            else
            {
                device.CDFeatures = null;
            }

            device.SystemPath = NativeAPI.Device_systemPathString(nativeDevice);

            return device;
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs if data is read.
        /// </summary>
        public event EventHandler<DeviceReadEventArgs> OnRead;

        /// <summary>
        /// Occurs to enable checking if reading should continue after each read burst.
        /// </summary>
        public event EventHandler<DeviceContinueEventArgs> OnContinueRead;

        /// <summary>
        /// Occurs when CD-RW Format operation progress is reported.
        /// </summary>
        public event EventHandler<DeviceFormatEventArgs> OnFormat;

        /// <summary>
        /// Occurs when erase progress is reported.
        /// </summary>
        public event EventHandler<DeviceEraseEventArgs> OnErase;

        /// <summary>
        /// Occurs during lead-in stage.
        /// </summary>
        public event EventHandler<DeviceWriteLeadInEventArgs> OnWriteLeadIn;

        /// <summary>
        /// Occurs during lead-out stage.
        /// </summary>
        public event EventHandler<DeviceWriteLeadOutEventArgs> OnWriteLeadOut;

        /// <summary>
        /// Get a flag if the media is blank.
        /// </summary>
        public bool MediaIsBlank
        {
            get
            {
                CheckDisposed();
                return NativeAPI.Device_isMediaBlank(_nativeRef);
            }
        }

        /// <summary>
        /// Gets a flag if the media is rewritable or not.
        /// </summary>
        public bool MediaIsReWritable
        {
            get
            {
                CheckDisposed();
                return NativeAPI.Device_isMediaRewritable(_nativeRef);
            }
        }

        /// <summary>
        /// Reads maximum read speed from optical drive.
        /// </summary>
        public int MaxReadSpeedKB
        {
            get
            {
                CheckDisposed();
                return NativeAPI.Device_maxReadSpeedKb(_nativeRef);
            }
        }

        /// <summary>
        /// Reads maximum write speed from optical drive.
        /// </summary>
        public int MaxWriteSpeedKB
        {
            get
            {
                CheckDisposed();
                return NativeAPI.Device_maxWriteSpeedKb(_nativeRef);
            }
        }

        /// <summary>
        /// Sets or reads reading speed.
        /// </summary>
        public int ReadSpeedKB
        {
            get
            {
                CheckDisposed();
                return NativeAPI.Device_readSpeedKb(_nativeRef);
            }

            set
            {
                CheckDisposed();
                NativeAPI.Device_setReadSpeedKb(_nativeRef, value);
            }
        }

        /// <summary>
        /// Sets or reads writing speed.
        /// </summary>
        public int WriteSpeedKB
        {
            get
            {
                CheckDisposed();
                return NativeAPI.Device_writeSpeedKb(_nativeRef);
            }

            set
            {
                CheckDisposed();
                NativeAPI.Device_setWriteSpeedKb(_nativeRef, value);
            }
        }

        /// <summary>
        /// Gets the description of device.
        /// </summary>
        public string Description
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a drive letter for Microsoft® Windows® devices, like 'D'.
        /// </summary>
        public Char DriveLetter
        {
            get
            {
                CheckDisposed();
                // The native value is cast straight to Char, with no check that it is a letter.
                return (Char)NativeAPI.Device_driveLetter(_nativeRef);
            }
        }

        /// <summary>
        /// Ejects media if drive supports that.
        /// </summary>
        /// <param name="eject">True or false.</param>
        /// <returns>True if eject is successful.</returns>
        public bool Eject(bool eject)
        {
            // This overload unlocks the medium before ejecting.
            return Eject(eject, true);
        }

        /// <summary>
        /// Ejects the medium if it is not locked.
        /// </summary>
        /// <param name="eject">True to eject, false retract the medium.</param>
        /// <param name="unlockMedium">True to unlock medium before eject, false otherwise.</param>
        /// <returns>True if the operation is successful, otherwise false.</returns>
        public bool Eject(bool eject, bool unlockMedium)
        {
            CheckDisposed();
            return NativeAPI.Device_eject(_nativeRef, eject, unlockMedium);
        }

        /// <summary>
        /// Reads a table of contents from the current medium.
        /// </summary>
        /// <returns>Returns table of content or null in case of error.</returns>
        public Toc ReadToc()
        {
            CheckDisposed();

            Toc result = null;
            // The native TOC is released right after the managed Toc is built from it, so the Toc
            // constructor has to copy everything it needs. A zero handle means failure and gives
            // null.
            IntPtr nativeToc = NativeAPI.Device_readToc(_nativeRef);

            if (IntPtr.Zero != nativeToc)
            {
                result = new Toc(nativeToc);
                NativeAPI.Toc_release(nativeToc);
            }

            return result;
        }

        /// <summary>
        /// Sets an output buffer empty.
        /// </summary>
        public void ClearOutputBuffer()
        {
            CheckDisposed();
            NativeAPI.Device_clearOutputBuffer(_nativeRef);
        }

        /// <summary>
        /// Locks the output buffer to get a valid buffer address for the application.
        /// </summary>
        /// <param name="blocks">Number of blocks.</param>
        /// <param name="buffer1">First output buffer pointer.</param>
        /// <param name="bufferBlocks1">First output buffer size.</param>
        /// <param name="buffer2">Second output buffer pointer. On DA devices where circular buffer is not used second output buffer is null.</param>
        /// <param name="bufferBlocks2">Second output buffer size. On DA devices where circular buffer is not used second output buffer is null.</param>
        /// <returns>Returns false if an error occurs.</returns>
        public bool LockOutputBuffer(int blocks, out long buffer1, out int bufferBlocks1, out long buffer2, out int bufferBlocks2)
        {
            // The block size is collected and then discarded.
            int blockSize = 0;
            return LockOutputBuffer(blocks, out buffer1, out bufferBlocks1, out buffer2, out bufferBlocks2, out blockSize);
        }

        /// <summary>
        /// Locks the output buffer to get a valid buffer address for the application.
        /// </summary>
        /// <param name="blocks">Number of blocks.</param>
        /// <param name="buffer1">First output buffer pointer.</param>
        /// <param name="bufferBlocks1">First output buffer size.</param>
        /// <param name="buffer2">Second output buffer pointer. On DA devices where circular buffer is not used second output buffer is null.</param>
        /// <param name="bufferBlocks2">Second output buffer size. On DA devices where circular buffer is not used second output buffer is null.</param>
        /// <param name = "blockSize" > Output buffer block size.</param>
        /// <returns>Returns false if an error occurs.</returns>
        public bool LockOutputBuffer(int blocks, out long buffer1, out int bufferBlocks1, out long buffer2, out int bufferBlocks2, out int blockSize)
        {
            CheckDisposed();

            // All outputs are zeroed first, so a failed lock leaves every one of them at 0. The
            // container is read only when the call reports success.
            buffer1 = 0;
            bufferBlocks1 = 0;
            buffer2 = 0;
            bufferBlocks2 = 0;
            blockSize = 0;

            NativeAPI.OutputBufferContainerC outputBufferContainer = new NativeAPI.OutputBufferContainerC();

            // A negative blocks value becomes a large unsigned count through the UInt32 cast; for
            // example, -1 becomes 4294967295. The other UInt32 casts in this class behave the same
            // way.
            bool result = NativeAPI.Device_lockOutputBufferEx(_nativeRef, (UInt32)blocks, outputBufferContainer);
            if (result)
            {
                // The buffer addresses come back as raw 64-bit values pointing into native memory,
                // not into managed arrays.
                buffer1 = outputBufferContainer.buffer1.ToInt64();
                bufferBlocks1 = (int)outputBufferContainer.buffer1SizeInBlocks;
                buffer2 = outputBufferContainer.buffer2.ToInt64();
                bufferBlocks2 = (int)outputBufferContainer.buffer2SizeInBlocks;
                blockSize = (int)outputBufferContainer.blockSize;
            }

            return result;
        }

        /// <summary>
        /// Unlocks the output buffer so that it can be used for burning.
        /// </summary>
        /// <param name="blocks">Number of blocks.</param>
        public void UnlockOutputBuffer(int blocks)
        {
            CheckDisposed();
            NativeAPI.Device_unlockOutputBuffer(_nativeRef, (UInt32)blocks);
        }

        /// <summary>
        /// Unlocks the output buffer so that it can be used for Burning.
        /// </summary>
        /// <param name="blocks">Number of blocks.</param>
        /// <param name="discAddress">Disk address.</param>
        public void UnlockOutputBufferEx(int blocks, int discAddress)
        {
            CheckDisposed();
            NativeAPI.Device_unlockOutputBufferEx(_nativeRef, (UInt32)blocks, discAddress);
        }

        /// <summary>
        /// Used internal cache capacity.
        /// </summary>
        public int InternalCacheUsedSpace
        {
            get
            {
                CheckDisposed();
                return NativeAPI.Device_internalCacheUsedSpace(_nativeRef);
            }
        }

        /// <summary>
        /// Erases content of the medium.
        /// </summary>
        /// <returns>Returns true on success.</returns>
        public bool Erase()
        {
            return Erase(true);
        }

        /// <summary>
        /// Erases content of the medium.
        /// </summary>
        /// <param name="quick">True to perform quick erase (only partial CD-RW erasure),
        /// false to try erasing whole disc. Full erasure isn't supported for bigger medium (DVD, Blu-Ray).</param>
        /// <returns>Returns true on success.</returns>
        public bool Erase(bool quick)
        {
            CheckDisposed();
            return NativeAPI.Device_erase(_nativeRef, quick);
        }

        /// <summary>
        /// Erases content of the medium.
        /// </summary>
        /// <param name="type">Erase type.</param>
        /// <returns>Returns true on success.</returns>
        public bool Erase(EraseType type)
        {
            CheckDisposed();
            return NativeAPI.Device_eraseEx(_nativeRef, type);
        }

        /// <summary>
        /// Gets the vendor.
        /// </summary>
        public string Vendor
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the product id.
        /// </summary>
        public string ProductId
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the revision.
        /// </summary>
        public string Revision
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the vendor information.
        /// </summary>
        public string VendorSpecificInfo
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the SCSI address. Example: SCSI[Host: 1, Device: 1].
        /// </summary>
        public string ScsiAddress
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a flag if the media is formatted for packet writing.
        /// </summary>
        public bool MediaIsFormatted
        {
            get
            {
                CheckDisposed();
                return NativeAPI.Device_isMediaFormatted(_nativeRef);
            }
        }

        /// <summary>
        /// Gets how much cache the device used for buffering.
        /// </summary>
        public int InternalCacheCapacity
        {
            get;
            private set;
        }

        /// <summary>
        /// Set or gets new session's start address.
        /// </summary>
        public int NewSessionStartAddress
        {
            get
            {
                CheckDisposed();
                return NativeAPI.Device_newSessionStartAddress(_nativeRef);
            }

            set
            {
                CheckDisposed();
                NativeAPI.Device_setNewSessionStartAddress(_nativeRef, value);
            }
        }

        /// <summary>
        /// Reads basic information about current session.
        /// </summary>
        /// <returns>Returns session information.</returns>
        public SessionInfo ReadSessionInfo()
        {
            CheckDisposed();

            // As in ReadToc, the native object is released once the managed copy exists, and a
            // zero handle gives null.
            IntPtr nativeSessionInfo = NativeAPI.Device_readSessionInfo(_nativeRef);

            SessionInfo sessionInfo = null;
            if (IntPtr.Zero != nativeSessionInfo)
            {
                sessionInfo = new SessionInfo(nativeSessionInfo);
                NativeAPI.SessionInfo_release(nativeSessionInfo);
            }

            return sessionInfo;
        }

        /// <summary>
        /// Reads audio data from media.
        /// </summary>
        /// <param name="trackBuffer">Track buffer.</param>
        /// <param name="startAddress">LBA.</param>
        /// <returns>True if operation succeed.</returns>
        public bool ReadAudio(TrackBuffer trackBuffer, int startAddress)
        {
            return ReadAudio(trackBuffer, startAddress, 26);
        }

        /// <summary>
        /// Reads audio data from media.
        /// </summary>
        /// <param name="trackBuffer">Track buffer buffer.</param>
        /// <param name="startAddress">LBA.</param>
        /// <param name="blocks">Number of blocks to read.</param>
        /// <returns>True if operation succeed.</returns>
        public bool ReadAudio(TrackBuffer trackBuffer, int startAddress, int blocks)
        {
            CheckDisposed();

            bool result = false;

            // A usable trackBuffer needs to be non-null with positive MaxBlocks and BlockSize. In
            // that case a native buffer of that size is created for this call, copied into
            // trackBuffer only when the read succeeds, and released either way. Otherwise a zero
            // buffer handle is passed, only the result is returned, and trackBuffer is left
            // untouched.
            if (null != trackBuffer && 0 < trackBuffer.MaxBlocks && 0 < trackBuffer.BlockSize)
            {
                // MaxBlocks is known to be positive here, so the uint cast keeps its value.
                IntPtr nativeTrackBuffer = NativeAPI.CreateTrackBuffer(trackBuffer.BlockSize, (uint)trackBuffer.MaxBlocks);

                if (NativeAPI.Device_readAudio(_nativeRef, nativeTrackBuffer, startAddress, blocks))
                {
                    result = true;
                    trackBuffer.CopyFromNative(nativeTrackBuffer);
                }

                NativeAPI.TrackBuffer_release(nativeTrackBuffer);
            }
            else
            {
                result = NativeAPI.Device_readAudio(_nativeRef, IntPtr.Zero, startAddress, blocks);
            }

            return result;
        }

        /// <summary>
        /// Reads data track data from buffer.
        /// </summary>
        /// <param name="trackBuffer">Track buffer.</param>
        /// <param name="startAddress">LBA.</param>
        /// <returns>True if the operations is successful.</returns>
        public bool ReadData(TrackBuffer trackBuffer, int startAddress)
        {
            return ReadData(trackBuffer, startAddress, 26);
        }

        /// <summary>
        /// Reads data track data from buffer.
        /// </summary>
        /// <param name="trackBuffer">Track buffer.</param>
        /// <param name="startAddress">LBA.</param>
        /// <param name="blocks">Number of blocks to read.</param>
        /// <returns>True if the operations is successful.</returns>
        public bool ReadData(TrackBuffer trackBuffer, int startAddress, int blocks)
        {
            CheckDisposed();

            bool result = false;

            // Buffer handling is the same as in ReadAudio.
            if (null != trackBuffer && 0 < trackBuffer.MaxBlocks && 0 < trackBuffer.BlockSize)
            {
                IntPtr nativeTrackBuffer = NativeAPI.CreateTrackBuffer(trackBuffer.BlockSize, (uint)trackBuffer.MaxBlocks);

                if (NativeAPI.Device_readData(_nativeRef, nativeTrackBuffer, startAddress, blocks))
                {
                    result = true;
                    trackBuffer.CopyFromNative(nativeTrackBuffer);
                }

                NativeAPI.TrackBuffer_release(nativeTrackBuffer);
            }
            else
            {
                result = NativeAPI.Device_readData(_nativeRef, IntPtr.Zero, startAddress, blocks);
            }

            return result;
        }

        /// <summary>
        /// Reads the TOC data of inserted Media.
        /// </summary>
        /// <param name="sessionNumber">number of session to read toc from</param>
        /// <returns>returns a reference to TOC information of Media.</returns>
        public Toc ReadTocFromSession(byte sessionNumber)
        {
            CheckDisposed();

            Toc result = null;
            // The session's native TOC is built, released and mapped to null on failure the same
            // way as in ReadToc.
            IntPtr nativeToc = NativeAPI.Device_readTocFromSession(_nativeRef, sessionNumber);

            if (IntPtr.Zero != nativeToc)
            {
                result = new Toc(nativeToc);
                NativeAPI.Toc_release(nativeToc);
            }

            return result;
        }

        /// <summary>
        /// Reads CDText from inserted CD.
        /// </summary>
        /// <returns>Returns CD-TEXT or null. null represents unsuccessfull reading.</returns>
        public CDText ReadCDText()
        {
            CheckDisposed();

            CDText result = null;
            // CDText.CopyFromNative runs before the release, so the result must not depend on the
            // native handle.
            IntPtr nativeCDText = NativeAPI.Device_readCDText(_nativeRef);

            if (IntPtr.Zero != nativeCDText)
            {
                result = CDText.CopyFromNative(nativeCDText);
                NativeAPI.CDText_release(nativeCDText);
            }

            return result;
        }

        /// <summary>
        /// Sets CDText to be burned.
        /// </summary>
        /// <param name="cdText">CDText</param>
        /// <returns>Returns true if success.</returns>
        public bool SetCDText(CDText cdText)
        {
            CheckDisposed();

            // A null cdText passes a zero handle to the native call. Otherwise the text is copied
            // into a temporary native object that is released as soon as the call returns.
            if (null != cdText)
            {
                IntPtr nativeCDText = NativeAPI.CreateCDText();
                cdText.CopyToNative(nativeCDText);

                var result = NativeAPI.Device_setCDTextForWriting(_nativeRef, nativeCDText);
                NativeAPI.CDText_release(nativeCDText);

                return result;
            }
            else
            {
                return NativeAPI.Device_setCDTextForWriting(_nativeRef, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Gets last error.
        /// </summary>
        public ErrorInfo Error
        {
            get
            {
                CheckDisposed();

                // Each read copies the device's current error into the shared _errorInfo instance.
                // The native error handle is not released here.
                IntPtr nativeErrorInfo = NativeAPI.Device_error(_nativeRef);
                _errorInfo.CopyFromNative(nativeErrorInfo);

                return _errorInfo;
            }
        }

        /// <summary>
        /// Resets the device and the corresponding driver. A Reset operation can affect the running process on the device.
        /// </summary>
        /// <returns>Returns true on success.</returns>
        public bool Reset()
        {
            CheckDisposed();
            return NativeAPI.Device_reset(_nativeRef);
        }

        /// <summary>
        /// Fetch DiscInfo from device
        /// </summary>
        /// <returns>Returns disc information or null.</returns>
        public DiscInfo ReadDiscInfo()
        {
            CheckDisposed();

            DiscInfo result = null;

            // As in ReadToc, the native object is released once the managed copy exists, and a
            // zero handle gives null.
            IntPtr nativeDiscInfo = NativeAPI.Device_readDiscInfo(_nativeRef);

            if (IntPtr.Zero != nativeDiscInfo)
            {
                result = new DiscInfo(nativeDiscInfo);
                NativeAPI.DiscInfo_release(nativeDiscInfo);
            }

            return result;
        }

        /// <summary>
        /// Returns new track's starting LBA.
        /// </summary>
        public int NewTrackStartAddress
        {
            get
            {
                CheckDisposed();
                return NativeAPI.Device_newTrackStartAddress(_nativeRef);
            }
        }

        /// <summary>
        /// Closes last session.
        /// </summary>
        /// <returns>Returns true if closing succeeds.</returns>
        public bool CloseLastSession()
        {
            CheckDisposed();
            return NativeAPI.Device_closeLastSession(_nativeRef);
        }

        /// <summary>
        /// Reads readcd descriptors from current medium.
        /// </summary>
        /// <param name="sessionNumber">The session number to read.</param>
        /// <returns>Returns CDSession instance or null if reading descriptors failed.</returns>
        public CDSession ReadCDSessionLayout(byte sessionNumber)
        {
            // The defaults are index scan on and fast scan on with 600 blocks, which matches the
            // minimum the parameter docs recommend.
            return ReadCDSessionLayout(sessionNumber, true);
        }

        /// <summary>
        /// Reads readcd descriptors from current medium.
        /// </summary>
        /// <param name="sessionNumber">The session number to read.</param>
        /// <param name="performIndexScan">If true, index 0 will be updated by scanning the start of the track using read-CD commands.</param>
        /// <returns>Returns CDSession instance or null if reading descriptors failed.</returns>
        public CDSession ReadCDSessionLayout(byte sessionNumber, bool performIndexScan)
        {
            return ReadCDSessionLayout(sessionNumber, performIndexScan, true, 600);
        }

        /// <summary>
        /// Reads readcd descriptors from current medium.
        /// </summary>
        /// <param name="sessionNumber">The session number to read.</param>
        /// <param name="performIndexScan">If true, index 0 will be updated by scanning the start of the track using read-CD commands.</param>
        /// <param name="fastScan">If true and performIndexScan is true, index scan is performed in fast mode. In fast mode, the time needed to perform the index scan is shorter and immensely dependent on the number of indexes in the track.</param>
        /// <param name="fastScanBlocks">If true, the number of block that will be read near the potential index. For better results, use a value greater than or equal to 600.</param>
        /// <returns>Returns CDSession instance or null if reading descriptors failed.</returns>
        public CDSession ReadCDSessionLayout(byte sessionNumber, bool performIndexScan, bool fastScan, int fastScanBlocks)
        {
            CheckDisposed();

            CDSession session = null;

            IntPtr nativeCDSession = NativeAPI.Device_readCDSessionLayout(_nativeRef, sessionNumber, performIndexScan, fastScan, fastScanBlocks);

            if (IntPtr.Zero != nativeCDSession)
            {
                // The native layout is released right after CreateFromNative, so the CDSession has
                // to be complete at that point.
                session = CDSession.CreateFromNative(nativeCDSession);
                NativeAPI.CDSession_release(nativeCDSession);
            }

            return session;
        }

        /// <summary>
        /// Locks or unlocks the medium in drive.
        /// </summary>
        /// <param name="lockMedia">True to lock medium, false to unlock.</param>
        public bool LockMedia(bool lockMedia)
        {
            CheckDisposed();

            return NativeAPI.Device_lockMedia(_nativeRef, lockMedia);
        }

        /// <summary>
        /// Gets the medium drive state (media ready in)
        /// </summary>
        public MediaReady MediaState
        {
            get
            {
                CheckDisposed();

                return NativeAPI.Device_mediaState(_nativeRef);
            }
        }

        /// <summary>
        /// Recollects device data. Call this if you really need to.
        /// </summary>
        public void Refresh()
        {
            CheckDisposed();

            NativeAPI.Device_refresh(_nativeRef);
        }

        /// <summary>
        /// Initiates session for CD media burning
        /// </summary>
        /// <param name="simulate">If true, burning is only simulated, otherwise the medium is written. </param>
        /// <param name="session">Optional CD session.</param>
        public bool StartCDSession(bool simulate, CDSession session)
        {
            // The default write method is Sao, and the next overload then closes both the session
            // and the disc.
            return StartCDSession(simulate, session, WriteMethod.Sao);
        }

        /// <summary>
        /// Initiates session for CD media burning
        /// </summary>
        /// <param name="simulate">If true, burning is only simulated, otherwise the medium is written. </param>
        /// <param name="session">Optional CD session.</param>
        /// <param name="wm">Optional write method. Mandatory if you provide CD-session.</param>
        public bool StartCDSession(bool simulate, CDSession session, WriteMethod wm)
        {
            return StartCDSession(simulate, session, wm, true, true);
        }

        /// <summary>
        /// Initiates session for CD media burning
        /// </summary>
        /// <param name="simulate">If true, burning is only simulated, otherwise the medium is written. </param>
        /// <param name="session">Optional CD session.</param>
        /// <param name="wm">Optional write method. Mandatory if you provide CD-session.</param>
        /// <param name="closeSession">Flag indicating whether CD session is to be closed.</param>
        /// <param name="closeDisc">Flag indicating whether CD disk is to be closed.</param>
        public bool StartCDSession(bool simulate, CDSession session, WriteMethod wm, bool closeSession, bool closeDisc)
        {
            CheckDisposed();

            // Without a session, a zero handle is passed. With one, the managed session is copied
            // into a temporary native session that is released right after the call, whatever its
            // result.
            if (null == session)
            {
                return NativeAPI.Device_startCDSession(_nativeRef, simulate, IntPtr.Zero, wm, closeSession, closeDisc);
            }

            IntPtr cSess = NativeAPI.CreateCDSession();
            session.CopyToNative(cSess);

            bool result = NativeAPI.Device_startCDSession(_nativeRef, simulate, cSess, wm, closeSession, closeDisc);

            NativeAPI.CDSession_release(cSess);

            return result;
        }

        /// <summary>
        /// Ends burning of CD-media
        /// </summary>
        public bool EndCDSession()
        {
            CheckDisposed();

            return NativeAPI.Device_endCDSession(_nativeRef);
        }

        /// <summary>
        /// Initiates new track burning.
        /// </summary>
        /// <param name="newTrack">Optional CD track.</param>
        public bool StartCDTrack(CDTrack newTrack)
        {
            CheckDisposed();

            // A null track passes a zero handle. Otherwise the track goes through the same
            // temporary copy as the session in StartCDSession.
            if (null == newTrack)
            {
                return NativeAPI.Device_startCDTrack(_nativeRef, IntPtr.Zero);
            }

            IntPtr cTrack = NativeAPI.CreateCDTrack();
            newTrack.CopyToNative(cTrack);

            bool opResult = NativeAPI.Device_startCDTrack(_nativeRef, cTrack);

            NativeAPI.CDTrack_release(cTrack);

            return opResult;
        }

        /// <summary>
        /// Ends burning of track.
        /// </summary>
        public bool EndCDTrack()
        {
            return EndCDTrack(true);
        }

        /// <summary>
        /// Ends burning of track.
        /// </summary>
        /// <param name="closeTrack">Flag indicating whether a CD track is to be closed.</param>
        public bool EndCDTrack(bool closeTrack)
        {
            CheckDisposed();

            return NativeAPI.Device_endCDTrack(_nativeRef, closeTrack);
        }

        /// <summary>
        /// Reads raw TOC from inserted media.
        /// </summary>
        /// <returns>Returns raw TOC object instance.</returns>
        public RawToc ReadRawToc()
        {
            CheckDisposed();

            RawToc result = null;
            // As in ReadToc, the native object is released once the managed copy exists, and a
            // zero handle gives null.
            IntPtr nativeRawToc = NativeAPI.Device_readRawToc(_nativeRef);

            if (IntPtr.Zero != nativeRawToc)
            {
                result = new RawToc(nativeRawToc);
                NativeAPI.RawToc_release(nativeRawToc);
            }

            return result;
        }

        /// <summary>
        /// Returns handle to underlying device.
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                CheckDisposed();
                return NativeAPI.Device_deviceHandle(_nativeRef);
            }
        }

        /// <summary>
        /// Checks whether inserted medium is DVD.
        /// </summary>
        public bool MediaIsDVD
        {
            get
            {
                CheckDisposed();
                return NativeAPI.Device_isMediaDVD(_nativeRef);
            }
        }

        /// <summary>
        /// Gets profile of inserted media.
        /// </summary>
        public MediaProfile MediaProfile
        {
            get
            {
                CheckDisposed();
                return NativeAPI.Device_mediaProfile(_nativeRef);
            }
        }

        /// <summary>
        /// Performs formatting on BD-RE_formattable, BD-RE, BD-R or DVD+RW media.
        /// </summary>
        /// <param name="type">Type of formatting.</param>
        /// <returns>True on success status.</returns>
        public bool Format(FormatType type)
        {
            // The defaults are 0 blocks and no waiting for background formatting.
            return Format(type, 0);
        }

        /// <summary>
        /// Performs formatting on BD-RE_formattable, BD-RE, BD-R or DVD+RW media.
        /// </summary>
        /// <param name="type">Type of formatting.</param>
        /// <param name="blocks">Number of blocks.</param>
        /// <returns>True on success status.</returns>
        public bool Format(FormatType type, int blocks)
        {
            return Format(type, blocks, false);
        }

        /// <summary>
        /// Performs formatting on BD-RE_formattable, BD-RE, BD-R or DVD+RW media.
        /// </summary>
        /// <param name="type">Type of formatting.</param>
        /// <param name="blocks">Number of blocks.</param>
        /// <param name="waitForBackground">If true, wait for background formatting to complete.</param>
        /// <returns>True on success status.</returns>
        public bool Format(FormatType type, int blocks, bool waitForBackground)
        {
            CheckDisposed();
            return NativeAPI.Device_format(_nativeRef, type, (UInt32)blocks, waitForBackground);
        }

        /// <summary>
        /// Reads track using 'read cd' command.
        /// </summary>
        /// <param name="startLba">Starting address.</param>
        /// <param name="channelFormat">Value that represents sub-channel format.</param>
        /// <param name="blockSize">Size of a block.</param>
        /// <param name="buffer">Buffer to store read date into.</param>
        /// <param name="numberOfBlocksToRead">Blocks to read.</param>
        /// <param name="numberOfBlocksRead">Blocks actually read.</param>
        /// <returns>True if reading operation succeeded.</returns>
        public bool RawCDRead(int startLba, SubChannelFormat channelFormat, int blockSize, byte[] buffer, int numberOfBlocksToRead, ref int numberOfBlocksRead)
        {
            CheckDisposed();

            UInt32 blocksRead = 0;
            numberOfBlocksRead = 0;
            bool result = false;
            // A null buffer returns false with numberOfBlocksRead at 0 and never reaches native
            // code.
            if (null != buffer)
            {
                // The array is pinned so the garbage collector cannot move it while native code
                // writes into it. Only its address is passed, not its length, so it must hold
                // numberOfBlocksToRead blocks of blockSize bytes; for example, 10 blocks of 2352
                // bytes need 23520 bytes.
                GCHandle pinnedArray = GCHandle.Alloc(buffer, GCHandleType.Pinned);
                IntPtr nativeBuffer = Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0);

                result = NativeAPI.Device_rawCDRead(_nativeRef, startLba, channelFormat, (UInt32)blockSize, nativeBuffer, (UInt32)numberOfBlocksToRead, ref blocksRead);

                // The pin is released as soon as the call returns, so native code must not keep
                // the address.
                if (pinnedArray.IsAllocated)
                {
                    pinnedArray.Free();
                }
            }

            numberOfBlocksRead = (int)blocksRead;
            return result;
        }

        /// <summary>
        /// Gets the current background format progress.
        /// </summary>
        public double BgFormatProgress
        {
            get
            {
                CheckDisposed();
                return NativeAPI.Device_bgFormatProgress(_nativeRef);
            }
        }

        /// <summary>
        /// Gets the current background format status
        /// </summary>
        public BgFormatStatus BgFormatStatus
        {
            get
            {
                CheckDisposed();
                return NativeAPI.Device_bgFormatStatus(_nativeRef);
            }
        }

        /// <summary>
        /// Starts new DVD write session.
        /// </summary>
        /// <param name="simulate">If true, no actual burning will occur.</param>
        /// <returns>True on success.</returns>
        public bool StartDVDSession(bool simulate)
        {
            // The default is incremental writing, with the disc closed at the end.
            return StartDVDSession(simulate, WriteMethod.DvdIncremental, true);
        }

        /// <summary>
        /// Starts new DVD write session.
        /// </summary>
        /// <param name="simulate">If true, no actual burning will occur.</param>
        /// <param name="writeMethod">The data write method.</param>
        /// <returns>True on success.</returns>
        public bool StartDVDSession(bool simulate, WriteMethod writeMethod)
        {
            return StartDVDSession(simulate, writeMethod, true);
        }

        /// <summary>
        /// Starts new DVD write session.
        /// </summary>
        /// <param name="simulate">If true, no actual burning will occur.</param>
        /// <param name="writeMethod">The data write method.</param>
        /// <param name="closeDisc">The flag indicating whether the DVD disk should be closed.</param>
        /// <returns>True on success.</returns>
        public bool StartDVDSession(bool simulate, WriteMethod writeMethod, bool closeDisc)
        {
            CheckDisposed();

            return NativeAPI.Device_startDVDSession(_nativeRef, simulate, writeMethod, closeDisc);
        }

        /// <summary>
        /// Ends DVD write session.
        /// </summary>
        /// <returns>True on success.</returns>
        public bool EndDVDSession()
        {
            return EndDVDSession(true);
        }

        /// <summary>
        /// Ends DVD write session.
        /// </summary>
        /// <param name="closeSession">If true, session is closed.</param>
        /// <returns>True on success.</returns>
        public bool EndDVDSession(bool closeSession)
        {
            CheckDisposed();

            return NativeAPI.Device_endDVDSession(_nativeRef, closeSession);
        }

        /// <summary>
        /// Starts a track of specific length.
        /// </summary>
        /// <param name="blocks">Size of a track in blocks.</param>
        /// <returns>True on success.</returns>
        public bool StartDVDTrack(int blocks)
        {
            CheckDisposed();
            return NativeAPI.Device_startDVDTrack(_nativeRef, (UInt32)blocks);
        }

        /// <summary>
        /// Ends casrrently burning track.
        /// </summary>
        /// <returns>True on success.</returns>
        public bool EndDVDTrack()
        {
            return EndDVDTrack(true);
        }

        /// <summary>
        /// Ends casrrently burning track.
        /// </summary>
        /// <param name="closeTrack">If true, track is closed.</param>
        /// <returns>True on success.</returns>
        public bool EndDVDTrack(bool closeTrack)
        {
            CheckDisposed();

            return NativeAPI.Device_endDVDTrack(_nativeRef, closeTrack);
        }

        /// <summary>
        /// Constructs new Q sub-channel object from raw CD data.
        /// </summary>
        /// <param name="channelFormat">Sub-Channel format.</param>
        /// <param name="rawCdData">Buffer to construct Q sub-channel from.</param>
        /// <returns>Returns QSubChannel instance or null.</returns>
        public QSubChannel GetQSubChannel(SubChannelFormat channelFormat, byte[] rawCdData)
        {
            CheckDisposed();

            QSubChannel result = null;

            if (null != rawCdData)
            {
                // The array is pinned as in RawCDRead. Only its address is passed, so rawCdData
                // has to be as long as the chosen sub-channel format needs.
                GCHandle pinnedArray = GCHandle.Alloc(rawCdData, GCHandleType.Pinned);
                IntPtr nativeRawCdData = Marshal.UnsafeAddrOfPinnedArrayElement(rawCdData, 0);

                IntPtr nativeQSubChannel = NativeAPI.Device_createQSubChannel(_nativeRef, channelFormat, nativeRawCdData);
                if (IntPtr.Zero != nativeQSubChannel)
                {
                    // The native Q sub-channel is released right after it is wrapped, so
                    // QSubChannel has to copy from it during construction.
                    result = new QSubChannel(nativeQSubChannel);

                    NativeAPI.QSubChannel_release(nativeQSubChannel);
                }

                if (pinnedArray.IsAllocated)
                {
                    pinnedArray.Free();
                }
            }

            return result;
        }

        /// <summary>
        /// Detects the track type at a given disc address.
        /// </summary>
        /// <param name="trackStartLba">disc start address of the track.</param>
        /// <returns>track type</returns>
        public TrackType DetectTrackType(int trackStartLba)
        {
            // Detection scans 10 blocks by default.
            return DetectTrackType(trackStartLba, 10);
        }

        /// <summary>
        /// Detects the track type at a given disc address.
        /// </summary>
        /// <param name="trackStartLba">disc start address of the track.</param>
        /// <param name="blocksToScan">number of blocks to scan for detecting the track type.</param>
        /// <returns>track type</returns>
        public TrackType DetectTrackType(int trackStartLba, int blocksToScan)
        {
            CheckDisposed();

            return NativeAPI.Device_detectTrackType(_nativeRef, trackStartLba, blocksToScan);
        }

        /// <summary>
        /// Returns unit ready state, 0x00 if the device is unit ready.
        /// </summary>
        public int UnitReady
        {
            get 
            { 
                CheckDisposed(); 
                // The native state is cast to int as is; per the summary, 0x00 means ready.
                return (int)NativeAPI.Device_unitReadyState(_nativeRef); 
            }
        }

        /// <summary>
        /// Returns write transfer rate.
        /// </summary>
        public int WriteTransferRate
        {
            get 
            {
                CheckDisposed(); 
                return NativeAPI.Device_writeTransferRate(_nativeRef); 
            }
        }

        /// <summary>
        /// Get track info from disc
        /// </summary>
        /// <param name="trackNumber">Number of the track.</param>
        /// <returns>Returns track information or null.</returns>
        public TrackInfoEx ReadTrackInfoEx(int trackNumber)
        {
            CheckDisposed();

            TrackInfoEx result = null;

            // The track number goes through a UInt16 cast, which keeps only the low 16 bits: 65536
            // becomes 0 and -1 becomes 65535. CloseTrack casts the same way.
            IntPtr nativeTrackInfoEx = NativeAPI.Device_readTrackInfoEx(_nativeRef, (UInt16)trackNumber);

            if (IntPtr.Zero != nativeTrackInfoEx)
            {
                result = new TrackInfoEx(nativeTrackInfoEx);
                NativeAPI.TrackInfoEx_release(nativeTrackInfoEx);
            }

            return result;
        }

        /// <summary>
        /// Gets the media capacity in blocks.
        /// </summary>
        public long MediaCapacity
        {
            get 
            {
                CheckDisposed(); 
                return NativeAPI.Device_mediaCapacity(_nativeRef); 
            }
        }

        /// <summary>
        /// Gets the media free space in blocks.
        /// </summary>
        public long MediaFreeSpace
        {
            get 
            {
                CheckDisposed(); 
                return NativeAPI.Device_mediaFreeSpace(_nativeRef); 
            }
        }

        /// <summary>
        /// Reads media info from medium.
        /// </summary>
        /// <returns>return media information.</returns>
        public MediaInfo ReadMediaInfo()
        {
            CheckDisposed();

            MediaInfo result = null;

            // As in ReadToc, the native object is released once the managed copy exists, and a
            // zero handle gives null.
            IntPtr nativeMediaInfo = NativeAPI.Device_readMediaInfo(_nativeRef);

            if (IntPtr.Zero != nativeMediaInfo)
            {
                result = new MediaInfo(nativeMediaInfo);

                NativeAPI.MediaInfo_release(nativeMediaInfo);
            }

            return result;
        }

        /// <summary>
        /// Dismounts the device.
        /// </summary>
        /// <returns>Returns true on success</returns>
        public bool Dismount()
        {
            CheckDisposed();

            return NativeAPI.Device_dismount(_nativeRef);
        }

        /// <summary>
        /// Returns all available write speeds.
        /// </summary>
        /// <returns>List of speed descriptors.</returns>
        public IList<SpeedDescriptor> GetWriteSpeeds()
        {
            CheckDisposed();

            List<SpeedDescriptor> result = new List<SpeedDescriptor>();

            IntPtr nativeSpeedEnumerator = NativeAPI.Device_createWriteSpeedEnumerator(_nativeRef);

            var nativeCount = NativeAPI.SpeedEnum_count(nativeSpeedEnumerator);

            for (int i = 0; i < nativeCount; ++i)
            {
                // Descriptors are wrapped one by one and never released individually. Only the
                // enumerator is released, after the loop, so each SpeedDescriptor has to take its
                // data from its handle at construction. Zero entries are skipped.
                IntPtr nativeSpeedDescriptor = NativeAPI.SpeedEnum_at(nativeSpeedEnumerator, i);
                if (IntPtr.Zero != nativeSpeedDescriptor)
                {
                    result.Add(new SpeedDescriptor(nativeSpeedDescriptor));
                }
            }

            NativeAPI.SpeedEnum_release(nativeSpeedEnumerator);

            return result;
        }

        /// <summary>
        /// Gets the SCSI interface.
        /// </summary>
        public ScsiInterface GetScsiInterface()
        {
            CheckDisposed();

            ScsiInterface result = null;

            IntPtr nativeScsiInterface = NativeAPI.Device_createScsiInterface(_nativeRef);
            if (IntPtr.Zero != nativeScsiInterface)
            {
                // The native SCSI interface handle is handed to ScsiInterface.FromNative and is
                // not released here.
                result = ScsiInterface.FromNative(nativeScsiInterface);
            }

            return result;
        }

        /// <summary>
        /// Returns a flag indicating if the inserted medium is CD formatted.
        /// </summary>
        public bool MediaIsCD
        {
            get
            {
                CheckDisposed();
                return NativeAPI.Device_isMediaCD(_nativeRef);
            }
        }

        /// <summary>
        /// Returns a flag indicating if the inserted medium is BD formatted.
        /// </summary>
        public bool MediaIsBD
        {
            get
            {
                CheckDisposed();
                return NativeAPI.Device_isMediaBD(_nativeRef);
            }
        }

        /// <summary>
        /// Starts new BD write session.
        /// </summary>
        /// <returns>True on succes.</returns>
        public bool StartBDSession()
        {
            CheckDisposed();
            return NativeAPI.Device_startBDSession(_nativeRef);
        }

        /// <summary>
        /// Ends a BD session.
        /// </summary>
        /// <returns>True on success.</returns>
        public bool EndBDSession()
        {
            // By default this closes both the session and the disc.
            return EndBDSession(true, true);
        }

        /// <summary>
        /// Ends a BD session.
        /// </summary>
        /// <param name="closeSession">Indicates if The session shall be closed.</param>
        /// <param name="closeDisc">Indicates if the medium shall be closed.</param>
        /// <returns>True on success.</returns>
        public bool EndBDSession(bool closeSession, bool closeDisc)
        {
            CheckDisposed();
            return NativeAPI.Device_endBDSession(_nativeRef, closeSession, closeDisc);
        }

        /// <summary>
        /// Starts a BD track.
        /// </summary>
        /// <param name="blocks">Reserved space for a track in number of blocks - should be aligned to 64kB.</param>
        /// <returns>True on success.</returns>
        public bool StartBDTrack(int blocks)
        {
            CheckDisposed();
            // Following the 64kB alignment in the summary, with 2048-byte blocks the count should
            // be a multiple of 32 blocks.
            return NativeAPI.Device_startBDTrack(_nativeRef, (UInt32)blocks);
        }

        /// <summary>
        /// Ends a BD track burning.
        /// </summary>
        /// <returns>True on success.</returns>
        public bool EndBDTrack()
        {
            return EndBDTrack(true);
        }

        /// <summary>
        /// Ends a BD track burning.
        /// </summary>
        /// <param name="closeTrack">Indicates if the track shall be closed.</param>
        /// <returns>True on success.</returns>
        public bool EndBDTrack(bool closeTrack)
        {
            CheckDisposed();
            return NativeAPI.Device_endBDTrack(_nativeRef, closeTrack);
        }

        /// <summary>
        /// Formats BD disc.
        /// </summary>
        /// <param name="type">Format type.</param>
        /// <param name="subType">Format sub-type.</param>
        /// <returns>True on success.</returns>
        public bool FormatBD(BDFormatType type, BDFormatSubType subType)
        {
            return FormatBD(type, subType, null);
        }

        /// <summary>
        /// Formats BD disc.
        /// </summary>
        /// <param name="type">Format type.</param>
        /// <param name="subType">Format sub-type.</param>
        /// <param name="formatParameters">Format parameters.</param>
        /// <returns>True on success.</returns>
        public bool FormatBD(BDFormatType type, BDFormatSubType subType, BDFormatParameters formatParameters)
        {
            CheckDisposed();

            if (null != formatParameters)
            {
                // CreateNative may return zero. The native call is still made in that case, and
                // the release happens only for a real handle.
                IntPtr nativeFormatParameters = formatParameters.CreateNative();
                var result = NativeAPI.Device_formatBD(_nativeRef, type, subType, nativeFormatParameters);

                if (IntPtr.Zero != nativeFormatParameters)
                {
                    NativeAPI.BDFormatParameters_release(nativeFormatParameters);
                }

                return result;
            }
            else
            {
                return NativeAPI.Device_formatBD(_nativeRef, type, subType, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Closes last BD disc.
        /// </summary>
        /// <returns>Returns true on success.</returns>
        public bool CloseDisc()
        {
            CheckDisposed();
            return NativeAPI.Device_closeDisc(_nativeRef);
        }

        /// <summary>
        /// Gets drive's features for BD-related media.
        /// </summary>
        public BDFeatures BDFeatures
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets drive's features for DVD-related media.
        /// </summary>
        public DVDFeatures DVDFeatures
        {
            get;
            private set;
        }

        /// <summary>
        /// Enables Media Catalog Number support.
        /// </summary>
        /// <returns>Returns true on success.</returns>
        public bool EnableMCN()
        {
            CheckDisposed();
            return NativeAPI.Device_enableMCN(_nativeRef);
        }

        /// <summary>
        /// Disables Media Catalog Number support.
        /// </summary>
        /// <returns>Returns true on sucess.</returns>
        public bool DisableMCN()
        {
            CheckDisposed();
            return NativeAPI.Device_disableMCN(_nativeRef);
        }

        /// <summary>
        /// Closes a write track.
        /// </summary>
        /// <param name="trackNumber">Number of a track (zero based) to close, not starting LBA address.</param>
        /// <returns>True on success.</returns>
        public bool CloseTrack(int trackNumber)
        {
            CheckDisposed();
            return NativeAPI.Device_closeTrack(_nativeRef, (UInt16)trackNumber);
        }

        /// <summary>
        /// Gets drive's features for CD-related media.
        /// </summary>
        public CDFeatures CDFeatures
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the active layer capacity in blocks.
        /// </summary>
        public long MediaLayerCapacity
        {
            get
            {
                CheckDisposed();
                return NativeAPI.Device_mediaLayerCapacity(_nativeRef);
            }
        }

        /// <summary>
        /// Gets OS specific drive connection.
        /// </summary>
        public string SystemPath
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets current erase progress.
        /// </summary>
        /// <returns>Returns current erase progress.</returns>
        public double EraseProgress
        {
            get
            {
                CheckDisposed();
                return NativeAPI.Device_eraseProgress(_nativeRef);
            }
        }

        /// <summary>
        /// Gets current format progress.
        /// </summary>
        /// <returns>Returns current format progress.</returns>
        public double FormatProgress
        {
            get
            {
                CheckDisposed();
                return NativeAPI.Device_formatProgress(_nativeRef);
            }
        }

        /// <summary>
        /// Reserves die space that can be open simultaneously.
        /// </summary>
        /// <param name="blocks">Number of blocks to reserve.</param>
        /// <returns>True on success.</returns>
        public bool ReserveTrack(int blocks)
        {
            CheckDisposed();
            return NativeAPI.Device_reserveTrack(_nativeRef, (UInt32)blocks);
        }

        /// <summary>
        /// Reserves die space that can be open simultaneously.
        /// </summary>
        /// <param name="endLBA">End LBA of the track (zero-based).</param>
        /// <returns>True on success.</returns>
        public bool ReserveTrackLBA(int endLBA)
        {
            CheckDisposed();
            return NativeAPI.Device_reserveTrackLBA(_nativeRef, (UInt32)endLBA);
        }

        /// <summary>
        /// Writes data to media from buffer (for direct writing purposes).
        /// </summary>
        /// <param name="startLba">Starting LBA.</param>
        /// <param name="buffer">Array of bytes that contains the data to write.</param>
        /// <param name="blocks">Number of blocks to write.</param>
        /// <param name="blockSize">Size of single block in byte.</param>
        /// <returns>True on success.</returns>
        public bool WriteData(int startLba, byte[] buffer, int blocks, int blockSize)
        {
            CheckDisposed();

            bool result = false;

            if (null != buffer)
            {
                // The array is pinned as in RawCDRead. It must hold blocks × blockSize bytes; for
                // example, 16 blocks of 2048 bytes need 32768 bytes.
                GCHandle pinnedArray = GCHandle.Alloc(buffer, GCHandleType.Pinned);
                IntPtr nativeBuffeer = Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0);
                result = NativeAPI.Device_writeData(_nativeRef, startLba, nativeBuffeer, blocks, blockSize);

                if (pinnedArray.IsAllocated)
                {
                    pinnedArray.Free();
                }
            }

            return result;
        }

        /// <summary>
        /// Waits unconditionally till the end of all pending commands.
        /// </summary>
        /// <returns>Result of the native flush.</returns>
        public bool Flush()
        {
            CheckDisposed();

            return NativeAPI.Device_flush(_nativeRef);
        }

        /// <summary>
        /// Gets or sets the streaming property (valid for DVD disc).
        /// </summary>
        public bool Streaming
        {
            get
            {
                CheckDisposed();
                return NativeAPI.Device_streaming(_nativeRef);
            }

            set
            {
                CheckDisposed();
                NativeAPI.Device_setStreaming(_nativeRef, value);
            }
        }

        /// <summary>
        /// Controls immediate BD write verification during data writing. This may decrease writing performance. Default value should be equal to 'false'.
        /// </summary>
        public bool BDWriteVerify
        {
            get
            {
                CheckDisposed();
                return NativeAPI.Device_bdWriteVerify(_nativeRef);
            }

            set
            {
                CheckDisposed();
                NativeAPI.Device_setBDWriteVerify(_nativeRef, value);
            }
        }

        /// <summary>
        /// Controls immediate DVD(+-R) write verification during data writing. This may decrease writing performance. Default value should be equal to 'false'.
        /// </summary>
        public bool DVDWriteVerify
        {
            get
            {
                CheckDisposed();
                return NativeAPI.Device_dvdWriteVerify(_nativeRef);
            }

            set
            {
                CheckDisposed();
                NativeAPI.Device_setDVDWriteVerify(_nativeRef, value);
            }
        }

        #endregion
    }
}
