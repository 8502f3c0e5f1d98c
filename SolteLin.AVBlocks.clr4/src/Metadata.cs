/*
 * Holds the attribute and picture lists of a media file's metadata and converts them to and from a
 * native metadata object. FromNative fills both lists from native handles, and ToNative builds a
 * new native object and adds a native copy of every item. Clone produces an editable deep copy.
 * Freezing through the IImmutable interface also freezes both lists.
 */
using System;

namespace SolteLin.AVBlocks
{
	/// <summary>
	/// Represents a list of meta attributes and meta pictures usually 
	/// found in media files (see SolteLin.AVBlocks.MetaAttribute and SolteLin.AVBlocks.MetaPicture).
	/// </summary>
    public class Metadata : ICloneable, IImmutable
    {
        /// <summary>
        /// Creates a new Metadata instance that is a copy of the current instance.
        /// </summary>
        /// <returns>A new Metadata object that is a copy of this instance.</returns>
        public virtual object Clone()
        {
            // A new instance with new lists is built, and each item is cloned through its own
            // Clone, so the copy shares no list or item with the source.
            Metadata other = new Metadata();
            // Stays editable even when the source is frozen, because the flag is not copied.
            other.Immutable = false;
               
            other.attributes = new MetaAttributeList();
            foreach (MetaAttribute attr in this.attributes)
                other.attributes.Add((MetaAttribute)attr.Clone());

            other.pictures = new MetaPictureList();
            foreach (MetaPicture picure in this.pictures)
                other.pictures.Add((MetaPicture)picure.Clone());

            return other;
        }

        MetaAttributeList attributes = new MetaAttributeList();
        /// <summary>
		/// Gets a <see cref="SolteLin.AVBlocks.MetaAttributeList">MetaAttribute list</see>.
		/// </summary>
        public MetaAttributeList Attributes
        {
            get { return attributes; }
        }

        MetaPictureList pictures = new MetaPictureList();
        /// <summary>
        /// Gets a <see cref="SolteLin.AVBlocks.MetaPictureList"> MetaPicture list</see>.
		/// </summary>
        public MetaPictureList Pictures
        {
            get { return pictures; }
        }

        /// <summary>
        /// Gets a value indicating whether the Metadata is immutable.
        /// </summary>
        public bool Immutable { get; private set; }

        /// <summary>
        /// The public Immutable setter is private, so this explicit interface setter is the only
        /// way to change the flag, and it pushes the value to both lists before recording it here.
        /// </summary>
        bool IImmutable.Immutable
        {
            get { return this.Immutable; }
            set 
            {
                ((IImmutable)this.Attributes).Immutable = value;
                ((IImmutable)this.Pictures).Immutable = value;
                
                this.Immutable = value; 
            }
        }

        internal static Metadata FromNative(IntPtr nativeMetadata)
        {
            if (IntPtr.Zero == nativeMetadata)
                return null;

            Metadata metadata = new Metadata();

            // A zero attribute list handle is skipped, leaving Attributes empty instead of
            // failing.
            IntPtr nativeAttributes = Native.Metadata_attributes(nativeMetadata);
            if (IntPtr.Zero != nativeAttributes)
            {
                int tagsCount = Native.MetaAttributeList_count(nativeAttributes);

                for (int i = 0; i < tagsCount; ++i)
                {
                    // A zero entry pointer gives a null from MetaAttribute.FromNative, and that
                    // null is added as is.
                    MetaAttribute tag = MetaAttribute.FromNative(
                        Native.MetaAttributeList_at(nativeAttributes, i));
                
                    metadata.Attributes.Add(tag);
                }
            }


            // Pictures are read independently of attributes, so either list can be empty while the
            // other is filled.
            IntPtr nativePictures = Native.Metadata_pictures(nativeMetadata);
            if (IntPtr.Zero != nativePictures)
            {
                int picturesCount = Native.MetaPictureList_count(nativePictures);

                for (int i = 0; i < picturesCount; ++i)
                {
                    MetaPicture picture = MetaPicture.FromNative(
                        Native.MetaPictureList_at(nativePictures, i));

                    metadata.Pictures.Add(picture);
                }
            }

            return metadata;
        }
        /// <summary>
        /// Fills the attribute and picture lists that belong to the newly created native metadata
        /// object.
        /// </summary>
        internal IntPtr ToNative()
        {
            IntPtr nativeMetadata = Native.AVBlocksCreateMetadata();

            IntPtr nativeAttributes = Native.Metadata_attributes(nativeMetadata);
            IntPtr nativePictures = Native.Metadata_pictures(nativeMetadata);


            foreach (MetaAttribute attribute in Attributes)
            {
                IntPtr nativeAttribute = attribute.ToNative();

                Native.MetaAttributeList_add(nativeAttributes, nativeAttribute);
                // The reference from attribute.ToNative is released right after the add, so this
                // method keeps no reference of its own to the item.
                Native.Reference_release(nativeAttribute);
            }

            foreach (MetaPicture picture in Pictures)
            {
                IntPtr nativePicture = picture.ToNative();

                Native.MetaPictureList_add(nativePictures, nativePicture);
                Native.Reference_release(nativePicture);
            }

            // The handle is returned without being released, so releasing it is left to the
            // caller.
            return nativeMetadata;
        }
    }
}
