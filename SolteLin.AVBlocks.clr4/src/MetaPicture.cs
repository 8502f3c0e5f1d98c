/*
 * Holds an embedded picture from a media file's tags: a MIME type, a picture type, a description
 * and the raw image bytes. Setters throw NotSupportedException once the picture is frozen through
 * IImmutable. FromNative copies a native picture into a new managed object with its own byte
 * array. ToNative builds a new native picture from the managed fields and lends the bytes only for
 * the duration of the set call.
 */
namespace SolteLin.AVBlocks
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Class encapsulating a cover or thumbnail image attached to an audio file.
    /// </summary>
    public class MetaPicture : ICloneable, IImmutable
    {
        #region Public Members

        /// <summary>
        /// Make a copy of meta picture.
        /// </summary>
        /// <returns>Clone of MetaPicture.</returns>
        /// <exception cref="OutOfMemoryException">Not enough memory.</exception>
        public virtual object Clone()
        {
            // MemberwiseClone copies the frozen flag and the array reference; the flag is cleared
            // and the array replaced below so the clone can be edited without touching the
            // original.
            MetaPicture clone = (MetaPicture)MemberwiseClone();
            clone.Immutable = false;

            // clone data buffer
            if (this.buffer != null)
            {
                // For example, a 3 byte image gets a fresh 3 byte array filled by BlockCopy; a
                // null buffer stays null in the clone.
                clone.buffer = new byte[this.buffer.Length];
                Buffer.BlockCopy(this.buffer, 0, clone.buffer, 0, this.buffer.Length);
            }

            return clone;
        }

        /// <summary>
        /// Gets or sets the image MIME type.
        /// </summary>
        public String MimeType
        {
            get { return this.mimeType; }

            set
            {
                if (this.Immutable)
                {
                    throw new NotSupportedException(ErrorMessage.ObjectImmutable);
                }

                this.mimeType = value;
            }
        }

        /// <summary>
        /// Gets or sets the image type.
        /// </summary>
        public MetaPictureType PictureType
        {
            get { return this.pictureType; }

            set
            {
                if (this.Immutable)
                {
                    throw new NotSupportedException(ErrorMessage.ObjectImmutable);
                }

                this.pictureType = value;
            }
        }

        /// <summary>
        /// Gets or sets the picture description.
        /// </summary>
        public String Description
        {
            get { return this.description; }

            set
            {
                if (this.Immutable)
                {
                    throw new NotSupportedException(ErrorMessage.ObjectImmutable);
                }

                this.description = value;
            }
        }

        /// <summary>
        /// Gets or sets picture binary data.
        /// </summary>
        public byte[] Bytes
        {
            get { return buffer; }

            set
            {
                if (this.Immutable)
                {
                    throw new NotSupportedException(ErrorMessage.ObjectImmutable);
                }

                // Assigning the array already held does nothing; any other value, including null,
                // replaces the reference without copying the array.
                if (value == this.buffer)
                {
                    return;
                }

                buffer = value;
            }
        }

        #endregion

        #region IImmutable Members

        /// <summary>
        /// Gets a <see cref="bool"/> value specifying if this object is immutable.
        /// </summary>
        public bool Immutable { get; private set; }

        bool IImmutable.Immutable
        {
            get { return this.Immutable; }
            // Unlike pins and sockets, a picture has no child objects to pass the flag on to.
            set { this.Immutable = value; }
        }

        #endregion

        #region Internal Members

        internal static MetaPicture FromNative(IntPtr nativeMetaPicture)
        {
            if (nativeMetaPicture == IntPtr.Zero)
            {
                return null;
            }

            MetaPicture metaPicture = new MetaPicture();

            //mime type
            metaPicture.MimeType = Native.MetaPicture_mimeTypeString(nativeMetaPicture);

            //description
            metaPicture.Description = Native.MetaPicture_descriptionString(nativeMetaPicture);

            //picture type
            metaPicture.PictureType = Native.MetaPicture_pictureType(nativeMetaPicture);

            //data
            int dataSize = Native.MetaPicture_dataSize(nativeMetaPicture);
            IntPtr data = Native.MetaPicture_data(nativeMetaPicture);
            // The array is sized from the native count, so a picture with no data gets an empty
            // array rather than null, and Marshal.Copy is skipped because there is nothing to
            // read.
            var buffer = new byte[dataSize];

            if (dataSize > 0)
            {
                Marshal.Copy(data, buffer, 0, dataSize);
            }

            metaPicture.Bytes = buffer;

            return metaPicture;
        }

        internal IntPtr ToNative()
        {
            IntPtr metaPicture = Native.AVBlocksCreateMetaPicture();

            // mime type
            Native.MetaPicture_setMimeType(metaPicture, this.MimeType);

            // picture type
            Native.MetaPicture_setPictureType(metaPicture, this.PictureType);

            // description
            Native.MetaPicture_setDescription(metaPicture, this.Description);

            // picture data
            GCHandle hMem = new GCHandle();
            if (this.Bytes != null && this.Bytes.Length != 0)
            {
                // Pinning stops the garbage collector from moving the array while its address is
                // handed to native code. Null or empty Bytes skip this block, so no data is set on
                // the native picture.
                hMem = GCHandle.Alloc(this.Bytes, GCHandleType.Pinned);
                IntPtr unmanagedAddr = Marshal.UnsafeAddrOfPinnedArrayElement(this.Bytes, 0);

                // set binary data
                Native.MetaPicture_setData(metaPicture, unmanagedAddr, this.Bytes.Length);
            }

            // A default GCHandle is not allocated, so Free runs only when the array was pinned
            // above; after this the address passed to setData must no longer be used.
            if (hMem.IsAllocated)
            {
                hMem.Free();
            }

            // The caller owns the returned handle and is responsible for releasing it.
            return metaPicture;
        }

        #endregion

        #region Private Fields

        private String mimeType;
        private MetaPictureType pictureType;
        private String description;

        private byte[] buffer;

        #endregion
    }
}
