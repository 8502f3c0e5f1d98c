using System;

namespace SolteLin.Burner
{
    /// <summary>
    /// Wrapper for DiscLayout class
    /// </summary>
    public class DiscLayout :
        IDisposable
    {
        /// <summary>
        /// Zero marks the wrapper as disposed. Every member that reaches native code checks this
        /// first, except NativeRef.
        /// </summary>
        private IntPtr _nativeRef;
        /// <summary>
        /// Held in a field so the delegates inside stay reachable for as long as native code may
        /// call them. A delegate reached only from native code could be collected while still
        /// registered.
        /// </summary>
        private NativeAPI.DiscLayoutCallback _nativeCallback;
        /// <summary>
        /// One instance is reused by every read of Error.
        /// </summary>
        private ErrorInfo _errorInfo = new ErrorInfo();
        private Device _device;
        /// <summary>
        /// These are filled lazily. Null means either not fetched yet or native code returned no
        /// object.
        /// </summary>
        private DataFile _layoutContent;
        private DataFile _contentOnDisc;
        private DataFile _layoutFooter;

        #region Create/Destroy

        public event EventHandler<DiscLayoutProgressEventArgs> OnProgress;

        public event EventHandler<DiscLayoutContinueWriteEventArgs> OnContinueWrite;

        public event EventHandler<DiscLayoutFileErrorEventArgs> OnFileError;

        public event EventHandler<DiscLayoutFileEventArgs> OnFileComplete;

        /// <summary>
        /// A zero reference yields null, so callers can pass native results straight through.
        /// </summary>
        internal static DiscLayout FromNative(IntPtr nativeRef)
        {
            if (IntPtr.Zero != nativeRef)
            {
                return new DiscLayout(nativeRef);
            }
            return null;
        }

        DiscLayout(IntPtr nativeRef)
        {
            _nativeRef = nativeRef;

            _layoutContent = null;
            _contentOnDisc = null;
            _layoutFooter = null;
            // Each delegate is bound to this instance, so native events reach this wrapper's
            // handlers. The callback is registered once here and stays set until disposal.
            _nativeCallback = new NativeAPI.DiscLayoutCallback();
            _nativeCallback.onContinueWrite = new NativeAPI.DiscLayoutCallback_onContinueWrite(this.OnNativeContinueWrite);
            _nativeCallback.onFileCompleteWithPath = new NativeAPI.DiscLayoutCallback_onFileCompleteWithPath(this.OnNativeFileCompleteWithPath);
            _nativeCallback.onFileErrorWithPath = new NativeAPI.DiscLayoutCallback_onFileErrorWithPath(this.OnNativeFileErrorWithPath);
            _nativeCallback.onProgress = new NativeAPI.DiscLayoutCallback_onProgress(this.OnNativeProgress);

            NativeAPI.DiscLayout_setCallback(_nativeRef, _nativeCallback);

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

            // Unregister before release so native code keeps no callbacks into this wrapper once
            // its object is gone.
            NativeAPI.DiscLayout_setCallback(_nativeRef, null);
            NativeAPI.DiscLayout_release(_nativeRef);
            // Zeroing makes later calls from Dispose or the finalizer return early, so the release
            // happens only once.
            _nativeRef = System.IntPtr.Zero;
        }

        /// <summary>
        /// Dispose function according to Microsoft's pattern
        /// </summary>
        public void Dispose()
        {
            DisposeNative();
            // Dropped only after the callback has been unregistered above. The finalizer leaves
            // this field alone.
            _nativeCallback = null;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~DiscLayout()
        {
            DisposeNative();
        }

        /// <summary>
        /// Get or Set native references
        /// </summary>
        internal IntPtr NativeRef
        {
            get { return _nativeRef; }
            // Replacing the reference does not release the previous one.
            set { _nativeRef = value; }
        }

        #endregion

        public Device Device
        {
            get
            {
                CheckDisposed();
                return _device;
            }
            set
            {
                CheckDisposed();
                // A null device is passed as a zero reference. The cached field changes only after
                // the native call returns.
                NativeAPI.DiscLayout_setDevice(_nativeRef, (null != value) ? value.NativeRef : IntPtr.Zero);
                _device = value;
            }
        }

        public DataFile Content
        {
            get
            {
                CheckDisposed();
                // Wrapped once and cached. If native returns zero, the property stays null and the
                // next read asks again.
                if (null == _layoutContent)
                {
                    IntPtr nativeDataFile = NativeAPI.DiscLayout_content(_nativeRef);
                    if (IntPtr.Zero != nativeDataFile)
                    {
                        _layoutContent = SolteLin.Burner.DataFile.FromNative(nativeDataFile);
                    }
                }
                return _layoutContent;
            }
        }

        public DataFile ContentOnDisc
        {
            get
            {
                CheckDisposed();
                // Same lazy caching as Content.
                if (null == _contentOnDisc)
                {
                    IntPtr nativeDataFile = NativeAPI.DiscLayout_contentOnDisc(_nativeRef);
                    if (IntPtr.Zero != nativeDataFile)
                    {
                        _contentOnDisc = SolteLin.Burner.DataFile.FromNative(nativeDataFile);
                    }
                }
                return _contentOnDisc;
            }
        }

        /// <summary>
        /// Use the SetFooter function to replace
        /// </summary>
        public DataFile Footer
        {
            get
            {
                CheckDisposed();
                // SetFooter also fills this cache, which bypasses the native lookup here.
                if (null == _layoutFooter)
                {
                    IntPtr nativeDataFile = NativeAPI.DiscLayout_footer(_nativeRef);
                    if (IntPtr.Zero != nativeDataFile)
                    {
                        _layoutFooter = SolteLin.Burner.DataFile.FromNative(nativeDataFile);
                    }
                }
                return _layoutFooter;
            }
        }

        /// <summary>
        /// Appends a custom file as footer.
        /// </summary>
        /// <remarks>
        /// Use this to append cluster padding or to append files after either disc layout content.
        /// You must use the DataFile.InsertEntry functions to prepare this file for burning.
        /// </remarks>
        public void SetFooter(DataFile footer)
        {
            CheckDisposed();
            // Cached before the native call, so Footer returns this same object afterwards, null
            // included.
            _layoutFooter = footer;
            IntPtr nativeDataFile = IntPtr.Zero;
            if (null != _layoutFooter)
            {
                // The reference from ToNative is owned by this method. It is released below once
                // DiscLayout_setFooter has received it.
                nativeDataFile = _layoutFooter.ToNative();
            }

            NativeAPI.DiscLayout_setFooter(_nativeRef, nativeDataFile);

            // A null footer leaves nothing to release.
            if (IntPtr.Zero != nativeDataFile)
            {
                NativeAPI.DataFile_release(nativeDataFile);
            }
        }

        public string VolumeLabel
        {
            get
            {
                CheckDisposed();
                return NativeAPI.DiscLayout_volumeLabelString(_nativeRef);
            }
            set
            {
                CheckDisposed();
                NativeAPI.DiscLayout_setVolumeLabel(_nativeRef, value);
            }
        }

        /// <summary>
        /// starting address in logical blocks of the current session. Only used for multisession CD. Has to be set beforing opening the layout.
        /// </summary>
        public int SessionStartAddress
        {
            get
            {
                CheckDisposed();
                return NativeAPI.DiscLayout_sessionStartAddress(_nativeRef);
            }
            set
            {
                CheckDisposed();
                NativeAPI.DiscLayout_setSessionStartAddress(_nativeRef, value);
            }
        }


        /// <summary>
        /// Prepares the layout for writing.
        /// Find out required cluster size from device, file and folder layout.
        /// </summary>
        /// <returns>false in case of error</returns>
        /// <remarks>During the call OnProgress is called to reflect the progress of preparing the layout for writing.
        /// After the call terminates the required image size is set. This function does not actually start writing anything.</remarks>
        public bool Open()
        {
            CheckDisposed();
            return NativeAPI.DiscLayout_open(_nativeRef);
        }

        public bool WriteContent()
        {
            CheckDisposed();
            return NativeAPI.DiscLayout_writeContent(_nativeRef);
        }

        public bool WriteFooter()
        {
            CheckDisposed();
            return NativeAPI.DiscLayout_writeFooter(_nativeRef);
        }


        /// <summary>
        /// Writes the ISO9660 volume descriptor sets and directory structures.
        /// </summary>
        /// <returns>false in case of an error</returns>
        /// <remarks>Call this after <see cref="WriteContent"/> and <see cref="WriteFooter"/>.</remarks>
        public bool WriteFileSystem()
        {
            // Passes false for dismountVolume.
            return WriteFileSystem(false);
        }

        /// <summary>
        /// Writes the ISO9660 volume descriptor sets and directory structures.
        /// </summary>
        /// <param name="dismountVolume">true to dismount volume</param>
        /// <returns>false in case of an error</returns>
        /// <remarks>Call this after <see cref="WriteContent"/> and <see cref="WriteFooter"/>.</remarks>
        public bool WriteFileSystem(bool dismountVolume)
        {
            CheckDisposed();
            return NativeAPI.DiscLayout_writeFileSystem(_nativeRef, dismountVolume);
        }

        /// <summary>
        /// Releases all resources allocated during <see cref="Open"/>.
        /// </summary>
        public bool Close()
        {
            CheckDisposed();
            return NativeAPI.DiscLayout_close(_nativeRef);
        }

        public int ImageSize
        {
            get
            {
                CheckDisposed();
                return NativeAPI.DiscLayout_imageSize(_nativeRef);
            }
        }

        public int MediaFreeSpace
        {
            get
            {
                CheckDisposed();
                return NativeAPI.DiscLayout_mediaFreeSpace(_nativeRef);
            }
        }

        /// <summary>
        /// Additional error information. Can contain SCSI sense code.
        /// </summary>
        public ErrorInfo Error
        {
            get
            {
                CheckDisposed();
                IntPtr nativeError = NativeAPI.DiscLayout_error(_nativeRef);
                // The shared ErrorInfo is overwritten on each read, so a reference returned
                // earlier changes too.
                _errorInfo.CopyFromNative(nativeError);
                return _errorInfo;
            }
        }

        #region Callbacks from native code

        private void OnNativeProgress(int dwPos, int dwAll, IntPtr context)
        {
            // Copied to a local so that if the last handler is removed after the null test, the
            // call does not go through a null delegate.
            EventHandler<DiscLayoutProgressEventArgs> handler = OnProgress;
            if (handler != null)
            {
                DiscLayoutProgressEventArgs args = new DiscLayoutProgressEventArgs();
                args.Current = dwPos;
                args.All = dwAll;

                handler(this, args);


            }
        }

        private bool OnNativeContinueWrite(IntPtr context)
        {
            EventHandler<DiscLayoutContinueWriteEventArgs> handler = OnContinueWrite;
            if (handler != null)
            {
                DiscLayoutContinueWriteEventArgs args = new DiscLayoutContinueWriteEventArgs();
                handler(this, args);

                // All handlers see the same args object. The value left in Continue after the last
                // handler is what native code gets.
                return args.Continue;
            }

            // With no subscriber, native writing is told to continue.
            return true;
        }


        private void OnNativeFileErrorWithPath(string sourcePath, string layoutPath, IntPtr nativeError, IntPtr context)
        {
            EventHandler<DiscLayoutFileErrorEventArgs> handler = OnFileError;
            if (handler != null)
            {
                // A new ErrorInfo per call, unlike Error. Args kept by a handler are therefore not
                // overwritten by later errors.
                ErrorInfo errorInfo = new ErrorInfo();
                errorInfo.CopyFromNative(nativeError);

                DiscLayoutFileErrorEventArgs args = new DiscLayoutFileErrorEventArgs();
                args.SourcePath = sourcePath;
                args.LayoutPath = layoutPath;
                args.Error = errorInfo;

                handler(this, args);
            }
        }

        private void OnNativeFileCompleteWithPath(string sourcePath, string layoutPath, IntPtr context)
        {
            EventHandler<DiscLayoutFileEventArgs> handler = OnFileComplete;
            if (handler != null)
            {
                DiscLayoutFileEventArgs args = new DiscLayoutFileEventArgs();
                args.SourcePath = sourcePath;
                args.LayoutPath = layoutPath;

                handler(this, args);
            }
        }

        #endregion
    }
}
