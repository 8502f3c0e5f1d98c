/*
 * Wraps a native data disc handle. The constructor creates the handle and registers four managed
 * callbacks, which native code calls to report progress, status and per-file status, and to ask
 * whether writing should continue. Each callback is turned into a .NET event with this object as
 * sender. Almost every member checks that the handle is still set, then forwards to the matching
 * NativeAPI function, so most settings live on the native side rather than in fields. Dispose or
 * the finalizer releases the handle, after which checked members throw ObjectDisposedException.
 */
namespace SolteLin.Burner
{
    using System;
    using System.IO;

    public class DataDisc : IDisposable
    {
        /// <summary>
        /// The Error getter reuses this one instance and overwrites it on each read, so a reference
        /// a caller kept earlier changes the next time Error is read.
        /// </summary>
        private ErrorInfo _errorInfo = new ErrorInfo();

        public DataDisc()
        {
            // Creates the native data disc.
            this.nativeRef = NativeAPI.CreateDataDisc();

            // Creates the native callback and attaches it to the native data disc.
            this.nativeCallback = new NativeAPI.DataDiscCallback();
            // The delegates are stored on nativeCallback, and that object in a field, so they stay
            // reachable by the garbage collector while this DataDisc lives.
            this.nativeCallback.OnContinueWrite = new NativeAPI.DataDisc_OnContinueWrite(OnNativeContinueWrite);
            this.nativeCallback.OnProgress = new NativeAPI.DataDisc_OnProgress(OnNativeProgress);
            this.nativeCallback.OnStatus = new NativeAPI.DataDisc_OnStatus(OnNativeStatus);
            this.nativeCallback.OnFileStatus = new NativeAPI.DataDisc_OnFileStatus(OnNativeFileStatus);
            // Registration comes last, after all four delegates are assigned, so native code
            // receives a fully filled callback object.
            NativeAPI.DataDisc_setCallback(this.nativeRef, this.nativeCallback);
        }

        private void CheckDisposed()
        {
            if (this.isDisposed)
                throw new ObjectDisposedException(null);
        }

        /// <summary>
        /// A zero handle doubles as the disposed flag. If CreateDataDisc returned zero, the object
        /// acts as already disposed and every checked member throws.
        /// </summary>
        private bool isDisposed
        {
            get
            {
                return IntPtr.Zero == this.nativeRef;
            }
        }

        /// <summary>
        /// Releases the handle at most once: the zero check returns early on any later call,
        /// whether from Dispose or the finalizer.
        /// </summary>
        private void DisposeNative()
        {
            if (this.isDisposed)
                return;

            NativeAPI.DataDisc_release(this.nativeRef);
            this.nativeRef = IntPtr.Zero;
        }

        public void Dispose()
        {
            if (this.isDisposed)
                return;

            DisposeNative();
            // The callback object is dropped only after the native handle is released, so the
            // delegates outlive the native disc. SuppressFinalize then skips the finalizer, which
            // would find nothing left to release.
            this.nativeCallback = null;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only when Dispose was never called, and releases the native handle alone.
        /// </summary>
        ~DataDisc()
        {
            DisposeNative();
        }

        /// <summary>
        /// Gives other wrappers this disc's handle, as Merge does with its right-hand disc. Reading
        /// it from a disposed disc throws.
        /// </summary>
        internal IntPtr NativeRef
        {
            get
            {
                this.CheckDisposed();
                return nativeRef;
            }
        }

        public Device Device
        {
            set
            {
                this.CheckDisposed();
                // A null device goes to native code as a zero handle. The managed Device is kept
                // so the getter returns the same object without asking native code.
                NativeAPI.DataDisc_setDevice(this.nativeRef, (null != value) ? value.NativeRef : IntPtr.Zero);
                this.device = value;
            }

            get
            {
                this.CheckDisposed();
                return this.device;
            }
        }

        private bool OnNativeContinueWrite(IntPtr context)
        {
            // All subscribers share one args object, so the value left by the last handler to run
            // is returned. With no subscribers, true is returned and writing goes on.
            DataDiscContinueEventArgs eventArgs = new DataDiscContinueEventArgs();
            eventArgs.Continue = true;

            // Copying the event to a local before the null check means a subscriber removed on
            // another thread in between cannot cause a NullReferenceException.
            EventHandler<DataDiscContinueEventArgs> handler = this.OnContinueBurn;
            if (null != handler)
                handler(this, eventArgs);

            return eventArgs.Continue;
        }

        /// <summary>
        /// bytesWritten becomes Position and all becomes All. The args object is built even when
        /// nobody listens.
        /// </summary>
        private void OnNativeProgress(long bytesWritten, long all, IntPtr context)
        {
            EventHandler<DataDiscProgressEventArgs> handler = this.OnProgress;
            DataDiscProgressEventArgs eventArgs = new DataDiscProgressEventArgs();
            eventArgs.All = all;
            eventArgs.Position = bytesWritten;

            if (null != handler)
                handler(this, eventArgs);
        }

        private void OnNativeStatus(DataDiscStatus status, IntPtr context)
        {
            EventHandler<DataDiscStatusEventArgs> handler = this.OnStatus;
            DataDiscStatusEventArgs eventArgs = new DataDiscStatusEventArgs();
            eventArgs.Status = status;

            if (null != handler)
                handler(this, eventArgs);
        }

        private void OnNativeFileStatus(int fileNumber, string filename, int percentWritten, IntPtr context)
        {
            EventHandler<DataDiscFileStatusEventArgs> handler = this.OnFileStatus;
            DataDiscFileStatusEventArgs eventArgs = new DataDiscFileStatusEventArgs();
            eventArgs.FileName = filename;
            eventArgs.FileNumber = fileNumber;
            eventArgs.PercentWritten = percentWritten;

            if (null != handler)
                handler(this, eventArgs);
        }

        public bool SetImageLayoutFromFolder(string folder, bool sortByFilename)
        {
            this.CheckDisposed();
            return NativeAPI.DataDisc_setImageLayoutFromFolder(this.nativeRef, folder, sortByFilename);
        }

        /// <summary>
        /// Same as the two-argument overload with sortByFilename set to false.
        /// </summary>
        public bool SetImageLayoutFromFolder(string folder)
        {
            this.CheckDisposed();
            return NativeAPI.DataDisc_setImageLayoutFromFolder(this.nativeRef, folder, false);
        }

        public long ImageSizeInBytes
        {
            get
            {
                this.CheckDisposed();
                return NativeAPI.DataDisc_imageSizeInBytes(this.nativeRef);
            }
        }

        public int ImageSizeInBlocks
        {
            get
            {
                this.CheckDisposed();
                return NativeAPI.DataDisc_imageSizeInBlocks(this.nativeRef);
            }
        }

        public ImageType ImageType
        {
            set
            {
                this.CheckDisposed();
                NativeAPI.DataDisc_setImageType(this.nativeRef, value);
            }

            get
            {
                this.CheckDisposed();
                return NativeAPI.DataDisc_imageType(this.nativeRef);
            }
        }

        public bool SimulateBurn
        {
            set
            {
                this.CheckDisposed();
                NativeAPI.DataDisc_setSimulateBurn(this.nativeRef, value);
            }

            get
            {
                this.CheckDisposed();
                return NativeAPI.DataDisc_simulateBurn(this.nativeRef);
            }
        }

        public bool CloseDisc
        {
            set
            {
                this.CheckDisposed();
                NativeAPI.DataDisc_setCloseDisc(this.nativeRef, value);
            }

            get
            {
                this.CheckDisposed();
                return NativeAPI.DataDisc_closeDisc(this.nativeRef);
            }
        }

        public bool CreateImageFile(string imageFilename)
        {
            this.CheckDisposed();
            return NativeAPI.DataDisc_writeToImageFile(this.nativeRef, imageFilename);
        }

        public DataOverwriteFlags DataOverwrite
        {
            set
            {
                this.CheckDisposed();
                NativeAPI.DataDisc_setDataOverwrite(this.nativeRef, value);
            }

            get
            {
                this.CheckDisposed();
                return NativeAPI.DataDisc_dataOverwrite(this.nativeRef);
            }
        }

        public UdfVolumeProps UdfVolumeProps
        {
            get
            {
                this.CheckDisposed();
                if (null == this.udfProps)
                {
                    // The native pointer is fetched and wrapped only on first access. Later reads
                    // return the same wrapper, whose setters write straight through to native
                    // settings; the ISO, Joliet, cache and boot getters below work the same way.
                    this.udfProps = new UdfVolumeProps(NativeAPI.DataDisc_udfVolumeProps(this.nativeRef));
                }

                return this.udfProps;
            }
        }

        public IsoVolumeProps IsoVolumeProps
        {
            get
            {
                this.CheckDisposed();
                if (null == this.isoProps)
                {
                    this.isoProps = new IsoVolumeProps(NativeAPI.DataDisc_isoVolumeProps(this.nativeRef));
                }

                return this.isoProps;
            }
        }

        public JolietVolumeProps JolietVolumeProps
        {
            get
            {
                this.CheckDisposed();
                if (null == this.jolietProps)
                {
                    this.jolietProps = new JolietVolumeProps(NativeAPI.DataDisc_jolietVolumeProps(this.nativeRef));
                }

                return this.jolietProps;
            }
        }

        public CachePolicy CachePolicy
        {
            get
            {
                this.CheckDisposed();
                if (null == this._cache)
                {
                    this._cache = new CachePolicy(NativeAPI.DataDisc_cachePolicy(this.nativeRef));
                }

                return this._cache;
            }
        }

        public int SessionStartAddress
        {
            set
            {
                this.CheckDisposed();
                NativeAPI.DataDisc_setSessionStartAddress(this.nativeRef, value);
            }

            get
            {
                this.CheckDisposed();
                return NativeAPI.DataDisc_sessionStartAddress(this.nativeRef);
            }
        }

        public ErrorInfo Error
        {
            get
            {
                this.CheckDisposed();
                // The native error pointer is read again on every access, so the copy shows what
                // native code reports at that moment.
                IntPtr errorInfo = NativeAPI.DataDisc_error(this.nativeRef);
                this._errorInfo.CopyFromNative(errorInfo);
                return this._errorInfo;
            }
        }

        public Int32 ImageConstraints
        {
            set
            {
                this.CheckDisposed();
                NativeAPI.DataDisc_setImageConstraints(this.nativeRef, value);
            }

            get
            {
                this.CheckDisposed();
                return NativeAPI.DataDisc_imageConstraints(this.nativeRef);
            }
        }

        public bool TranslateFilenames
        {
            set
            {
                this.CheckDisposed();
                NativeAPI.DataDisc_setFilenameTranslation(this.nativeRef, value);
            }

            get
            {
                this.CheckDisposed();
                return NativeAPI.DataDisc_filenameTranslation(this.nativeRef);
            }
        }

        public bool SetImageLayout(DataFile rootFolder, bool sortByFilename)
        {
            this.CheckDisposed();
            
            IntPtr rootFolderNative = IntPtr.Zero;
            // A null root sends a zero pointer. Otherwise ToNative turns the whole managed tree
            // into a newly created native tree.
            if (null != rootFolder)
                rootFolderNative = rootFolder.ToNative();
            
            bool result = NativeAPI.DataDisc_setImageLayout(this.nativeRef, rootFolderNative, sortByFilename);
            // The managed tree is kept even when the native call fails. Holding it keeps every
            // DataFile, and any StreamProxy its ToNative created, reachable after this method
            // returns.
            this.imageLayout = rootFolder;
            
            // The native tree came from ToNative and is released here once the native call has
            // returned, whatever the result.
            if (rootFolderNative != IntPtr.Zero)
                NativeAPI.DataFile_release(rootFolderNative);
            
            return result;
        }

        public bool SetImageLayout(DataFile rootFolder)
        {
            return SetImageLayout(rootFolder, false);
        }

        public bool LoadFromDisc(int trackNumber)
        {
            this.CheckDisposed();
            return NativeAPI.DataDisc_loadFromDisc(this.nativeRef, trackNumber);
        }

        public bool Merge(DataDisc right, MergeDirection mergeDirection)
        {
            this.CheckDisposed();
            // right.NativeRef throws ObjectDisposedException if right is disposed, so the native
            // merge never runs with a released handle.
            return NativeAPI.DataDisc_merge(this.nativeRef, right.NativeRef, mergeDirection);
        }

        public bool Merge(DataDisc right)
        {
            // Defaults to MergeDirection.Left.
            return this.Merge(right, MergeDirection.Left);
        }

        public bool CloseSession
        {
            set
            {
                this.CheckDisposed();
                NativeAPI.DataDisc_setCloseSession(this.nativeRef, value);
            }

            get
            {
                this.CheckDisposed();
                return NativeAPI.DataDisc_closeSession(this.nativeRef);
            }
        }

        public bool LoadFromFile(string imageFilename)
        {
            this.CheckDisposed();
            return NativeAPI.DataDisc_loadFromFile(this.nativeRef, imageFilename);
        }

        public bool Bootable
        {
            set
            {
                this.CheckDisposed();
                NativeAPI.DataDisc_setBootable(this.nativeRef, value);
            }

            get
            {
                this.CheckDisposed();
                return NativeAPI.DataDisc_bootable(this.nativeRef);
            }
        }

        public BootProps BootProps
        {
            get
            {
                this.CheckDisposed();
                if (null == this.bootProps)
                {
                    this.bootProps = new BootProps(NativeAPI.DataDisc_bootProps(this.nativeRef));
                }

                return this.bootProps;
            }
        }

        public DataFile ImageLayout
        {
            get
            {
                this.CheckDisposed();
                // Builds a new managed tree, children included, on every read, so edits to it
                // reach the disc only when passed back through SetImageLayout. A zero pointer from
                // native code gives null.
                return DataFile.FromNative(NativeAPI.DataDisc_copyImageLayout(this.nativeRef));
            }
        }

        public bool CdRomXa
        {
            set
            {
                this.CheckDisposed();
                NativeAPI.DataDisc_setCDRomXA(this.nativeRef, value);
            }

            get
            {
                this.CheckDisposed();
                return NativeAPI.DataDisc_cdromXA(this.nativeRef);
            }
        }

        public int LoadTrackLayout
        {
            set
            {
                this.CheckDisposed();
                NativeAPI.DataDisc_setLayoutLoadTrack(this.nativeRef, value);
            }

            get
            {
                this.CheckDisposed();
                return NativeAPI.DataDisc_layoutLoadTrack(this.nativeRef);
            }
        }

        public bool WriteToDisc(bool dismountVolume)
        {
            this.CheckDisposed();
            return NativeAPI.DataDisc_writeToDisc(this.nativeRef, dismountVolume);
        }

        public bool WriteToDisc()
        {
            return this.WriteToDisc(false);
        }

        public bool WriteImageToDisc(string imageFile, bool dismountVolume)
        {
            this.CheckDisposed();
            return NativeAPI.DataDisc_writeImageToDisc(this.nativeRef, imageFile, dismountVolume);
        }

        public bool WriteImageToDisc(string imageFile)
        {
            return this.WriteImageToDisc(imageFile, false);
        }

        public bool WriteImageToDisc(Stream image, bool dismountVolume)
        {
            this.CheckDisposed();
            StreamProxy proxy = new StreamProxy(image);
            // Native code receives only the proxy's callback, not the proxy itself. GC.KeepAlive
            // stops the proxy from being collected before this call returns.
            bool result = NativeAPI.DataDisc_writeImageToDiscEx(this.nativeRef, proxy.NativeStreamCallback, IntPtr.Zero, dismountVolume);
            GC.KeepAlive(proxy);
            return result;
        }

        public bool WriteImageToDisc(Stream image)
        {
            return this.WriteImageToDisc(image, false);
        }

        public WriteMethod WriteMethod
        {
            set
            {
                this.CheckDisposed();
                NativeAPI.DataDisc_setWriteMethod(this.nativeRef, value);
            }

            get
            {
                this.CheckDisposed();
                return NativeAPI.DataDisc_writeMethod(this.nativeRef);
            }
        }

        public DataWriteStrategy WriteStrategy
        {
            set
            {
                this.CheckDisposed();
                NativeAPI.DataDisc_setWriteStrategy(this.nativeRef, value);
            }

            get
            {
                this.CheckDisposed();
                return NativeAPI.DataDisc_writeStrategy(this.nativeRef);
            }
        }

        [Obsolete("Replaced by DataDisc.WriteStrategy")]
        public DataWriteAttributes WriteAttributes
        {
            // Casts between the two enums by underlying value, so this property and WriteStrategy
            // read and write the same native setting.
            get { return (DataWriteAttributes)WriteStrategy; }
            set { WriteStrategy = (DataWriteStrategy)value; }
        }

        public bool CloseTrack
        {
            set
            {
                this.CheckDisposed();
                NativeAPI.DataDisc_setCloseTrack(this.nativeRef, value);
            }

            get
            {
                this.CheckDisposed();
                return NativeAPI.DataDisc_closeTrack(this.nativeRef);
            }
        }

        public bool DvdVideo
        {
            set
            {
                this.CheckDisposed();
                NativeAPI.DataDisc_setDVDVideo(this.nativeRef, value);
            }

            get
            {
                this.CheckDisposed();
                return NativeAPI.DataDisc_dvdVideo(this.nativeRef);
            }
        }

        public int LoadedImageSizeInBlocks
        {
            get
            {
                this.CheckDisposed();
                return NativeAPI.DataDisc_loadedImageSizeInBlocks(this.nativeRef);
            }
        }

        /// <summary>
        /// Each event is raised from inside a native callback registered in the constructor, so the
        /// native call waits until all handlers return.
        /// </summary>
        public event EventHandler<DataDiscProgressEventArgs> OnProgress;
        public event EventHandler<DataDiscStatusEventArgs> OnStatus;
        public event EventHandler<DataDiscFileStatusEventArgs> OnFileStatus;
        public event EventHandler<DataDiscContinueEventArgs> OnContinueBurn;

        /// <summary>
        /// Becomes zero once released, and isDisposed reads that zero as the disposed marker.
        /// </summary>
        private IntPtr nativeRef;
        private Device device = null;
        private NativeAPI.DataDiscCallback nativeCallback;
        private UdfVolumeProps udfProps = null;
        private IsoVolumeProps isoProps = null;
        private JolietVolumeProps jolietProps = null;
        private CachePolicy _cache = null;
        private BootProps bootProps = null;
        /// <summary>
        /// Holds the tree last passed to SetImageLayout, keeping it reachable for as long as this
        /// object lives.
        /// </summary>
        private DataFile imageLayout = null;
    }
}
