using System;
namespace SolteLin.Burner
{
    /// <summary>
    /// Provides the properties and methods that are used to create Video DVD compliant images or write a Video DVD image to the media in the device.
    /// </summary>
    /// 
    public class VideoDVD : IDisposable
    {
        private IntPtr _nativeRef;
        private ErrorInfo _errorInfo = new ErrorInfo();

        public VideoDVD()
        {
            // If creation returns zero, the instance counts as disposed and every member throws
            // ObjectDisposedException.
            _nativeRef = NativeAPI.CreateVideoDVD();
        }

        private bool isDisposed
        {
            get
            {
                return (IntPtr.Zero == _nativeRef);
            }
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

            // Release comes before clearing; a zero handle makes later Dispose or finalizer calls
            // return early, so release happens at most once.
            NativeAPI.VideoDVD_release(_nativeRef);
            _nativeRef = IntPtr.Zero;
        }

        #region Member functions

        /// <inheritdoc />
        /// 
        public void Dispose()
        {
            DisposeNative();
            // After an explicit Dispose the finalizer would find nothing to release.
            GC.SuppressFinalize(this);
        }

        /// <content>
        /// Destructor
        /// </content>
        /// 
        ~VideoDVD()
        {
            DisposeNative();
        }


        // This is not exposed to .NET API. It is used internally.
        internal IntPtr NativeRef
        {
            // Setting replaces the handle without releasing the current one; the instance then
            // releases the new handle on Dispose.
            get { return _nativeRef; }
            set { _nativeRef = value; }
        }


        /// <summary>
        /// Set image layout by mapping the image file system on to the folder specified as argument.
        /// </summary>
        ///
        /// <param name="rootFolder">Folder to which the image file system is mapped.</param>
        /// 
        /// <returns>Returns true if the method succeeded.</returns>
        /// 
        public bool SetImageLayoutFromFolder(string rootFolder)
        {
            CheckDisposed();
            return NativeAPI.VideoDVD_setImageLayoutFromFolder(_nativeRef, rootFolder);
        }


        /// <summary>
        /// Set the image layout to the root directory of a primo::data::DataFile instance.
        /// </summary>
        ///
        /// <param name="imageLayout">The image layout file with the file structures.</param>
        /// 
        /// <returns>Returns true if the method succeeded.</returns>
        /// 
        public bool SetImageLayout(DataFile imageLayout)
        {
            CheckDisposed();
            // A null layout reaches native code as a zero handle.
            IntPtr nativeLayout = IntPtr.Zero;
            if(null != imageLayout)
                nativeLayout = imageLayout.ToNative();
            bool succeess = NativeAPI.VideoDVD_setImageLayout(_nativeRef, nativeLayout);
            // The native object made by ToNative is released here right after the call, whether it
            // succeeded or not.
            if (IntPtr.Zero != nativeLayout)
                NativeAPI.DataFile_release(nativeLayout);
            return succeess;
        }



        #endregion Member functions



        #region Properties

        /// <summary>
        /// Current image layout set for this Video DVD image.
        /// </summary>
        public DataFile ImageLayout
        {
            get
            {
                CheckDisposed();
                // The native layout is released here once FromNative has read it.
                IntPtr nativeLayout = NativeAPI.VideoDVD_copyImageLayout(_nativeRef);
                DataFile layout = DataFile.FromNative(nativeLayout);
                NativeAPI.DataFile_release(nativeLayout);
                return layout;
            }
        }

        /// <summary>
        /// Get and set Video DVD Validation which is either <see cref="VideoDVDValidation.Enable"/> or <see cref="VideoDVDValidation.Disable"/>.
        /// </summary>
        /// 
        public VideoDVDValidation Validation
        {
            get
            {
                CheckDisposed();
                return NativeAPI.VideoDVD_validation(_nativeRef);
            }
            set
            {
                CheckDisposed();
                NativeAPI.VideoDVD_setValidation(_nativeRef, value);
            }
        }

        /// <summary>
        /// Error information for the current instance.
        /// </summary>
        /// 
        public ErrorInfo Error
        {
            get
            {
                CheckDisposed();

                var nativeErrorInfo = NativeAPI.VideoDVD_error(_nativeRef);
                // The same ErrorInfo instance is refilled on every read, so a reference a caller
                // keeps changes on the next access.
                _errorInfo.CopyFromNative(nativeErrorInfo);
                return _errorInfo;
            }
        }

        #endregion Properties
    }
}
