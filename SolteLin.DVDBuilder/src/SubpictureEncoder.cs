/*
 * Wraps a native subpicture encoder handle. The constructor obtains the handle, and Encode turns
 * an input image file into an output file. The mask color accessors read and write four indexed
 * colors, and Error exposes the last native error. A zero handle means disposed, so every public
 * member calls CheckDisposed first, and Dispose or the finalizer releases the handle only once.
 */
using System;
using System.Drawing;

namespace SolteLin.DVDBuilder
{
    // Provides interface to subpicture encoding functionality.
    public class SubpictureEncoder : IDisposable
    {
        /// @cond

        // member variables

        private IntPtr _nativeRef;
        /// <summary>
        /// A single instance that every Error read reuses.
        /// </summary>
        private ErrorInfo _errorInfo = new ErrorInfo();

        /// @endcond

        /// <included /> Constructor.
        public SubpictureEncoder()
        {
            // The result is not checked here; if it is zero, every later member call throws
            // ObjectDisposedException.
            _nativeRef = Native.dvdb_create_subpicture_encoder();
        }

        /// <included /> Encodes input image to output file.
        public bool Encode(string inputFile, string outputFile)
        {
            CheckDisposed();

            // Both paths are passed as null-terminated UTF-16 byte arrays, and the native bool
            // result is returned unchanged.
            return Native.SubpictureEncoder_encode(
                _nativeRef,
                Util.GetNativeBytesFromString(inputFile),
                Util.GetNativeBytesFromString(outputFile)
            );
        }

        /// <included /> Returns selected subpicture image mask color.
        public Color GetImageMaskColor(SubpictureEncoderImageMaskColor index)
        {
            CheckDisposed();

            // The native int is read as 0xAARRGGBB, so 0xFF0000FF becomes opaque blue; the enum
            // index is passed as 0 to 3.
            return Color.FromArgb(Native.SubpictureEncoder_imageMaskColor(_nativeRef, (int)index));
        }

        /// <included /> Sets selected subpicture image mask color.
        public void SetImageMaskColor(SubpictureEncoderImageMaskColor index, Color color)
        {
            CheckDisposed();

            // ToArgb packs the color in the same 0xAARRGGBB layout that GetImageMaskColor reads
            // back.
            Native.SubpictureEncoder_setImageMaskColor(_nativeRef, (int)index, color.ToArgb());
        }


        /// <included /> Last error description.
        public ErrorInfo Error
        {
            get
            {
                CheckDisposed();

                IntPtr nativeErrorInfo = Native.SubpictureEncoder_error(_nativeRef);
                // The same object is returned on every read, so a reference kept from an earlier
                // read is the object this call passes to CopyFromNative.
                _errorInfo.CopyFromNative(nativeErrorInfo);

                return _errorInfo;
            }
        }


        /// @cond

        // private members

        private bool _isDisposed
        {
            get
            {
                return IntPtr.Zero == _nativeRef;
            }
        }
        private void CheckDisposed()
        {
            if (_isDisposed)
            {
                throw new ObjectDisposedException(null);
            }
        }
        private void DisposeNative()
        {
            if (_isDisposed)
            {
                return;
            }

            // Clearing the handle after release lets a second Dispose, or the finalizer after
            // Dispose, return early instead of releasing twice.
            Native.Reference_release(_nativeRef);
            _nativeRef = IntPtr.Zero;
        }


        // IDisposable interface implementation

        public void Dispose()
        {
            DisposeNative();
            // The handle is already released, so the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }
        ~SubpictureEncoder()
        {
            DisposeNative();
        }
        /// @endcond
    }
}
