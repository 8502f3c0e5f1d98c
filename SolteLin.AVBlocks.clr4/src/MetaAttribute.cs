using System;

namespace SolteLin.AVBlocks
{
	/// <summary>
	/// Represents a meta attribute containing a string key-value pair.
	/// Meta attributes are generally used to embed info in media files 
	/// like the title name, album name and year an audio file was released.
	/// </summary>
    public class MetaAttribute : ICloneable, IImmutable
    {
        string name;
		/// <summary>
		/// Gets or sets the attribute name.
		/// </summary>
        public string Name
        {
            get { return name; }
            // Once the object is frozen through IImmutable, any assignment throws
            // NotSupportedException, even if the value is unchanged.
            set 
            {
                if (Immutable)
                    throw new NotSupportedException(ErrorMessage.ObjectImmutable);

                name = value; 
            }
        }

        string _value;

        /// <summary>
		/// Gets or sets the attribute value.
		/// </summary>
        public string Value
        {
            get { return _value; }
            // The same freeze rule as Name applies here.
            set 
            {
                if (Immutable)
                    throw new NotSupportedException(ErrorMessage.ObjectImmutable);

                _value = value; 
            }
        }

        /// <summary>
        /// Creates a new MetaAttribute instance.
        /// </summary>
        public MetaAttribute()
        {
        }

        /// <summary>
		/// Creates a new MetaAttribute instane with the given name and value.
		/// </summary>
		/// <param name="name">Attribute name.</param>
		/// <param name="value">Attribute value</param>
        public MetaAttribute(string name, string value)
        {
            // These calls go through the setters. A freshly constructed instance is never
            // immutable, so they cannot throw here.
            this.Name = name;
            this.Value = value;
        }

        /// <summary>
        /// Creates a new MetaAttribute that is a copy of this instance.
        /// </summary>
        /// <returns>A new MetaAttribute that is a copy of this instance.</returns>
        public virtual object Clone()
        {
            // The copy shares the name and value strings, which cannot change. It is made mutable,
            // so a clone of a frozen attribute can be edited.
            MetaAttribute other = (MetaAttribute)this.MemberwiseClone();
            other.Immutable = false;
            return other;
        }

        /// <summary>
        /// A null pointer gives null. MetaAttributeList.FromNative and Metadata.FromNative add that
        /// null to their lists unchanged.
        /// </summary>
        internal static MetaAttribute FromNative(IntPtr nativeMetaAttribue)
        {
            if (IntPtr.Zero == nativeMetaAttribue)
                return null;

            // The initializer runs the setters on a new, mutable instance, so the freeze check
            // never fires here.
            return new MetaAttribute
            {
                Name = Native.MetaAttribute_nameString(nativeMetaAttribue),
                Value = Native.MetaAttribute_valueString(nativeMetaAttribue)
            };
        }

        internal IntPtr ToNative()
        {
            // The caller receives this native reference and must release it, as Metadata.ToNative
            // does after adding it to a list.
            IntPtr nativeMetaAttribute = Native.AVBlocksCreateMetaAttribute();

            Native.MetaAttribute_setName(nativeMetaAttribute, Name);
            Native.MetaAttribute_setValue(nativeMetaAttribute, Value);

            return nativeMetaAttribute;
        }

        /// <summary>
        /// Gets a value indicating whether the MetaAttribute is immutable.
        /// </summary>
        public bool Immutable { get; private set; }

        /// <summary>
        /// This explicit implementation is the only way to change Immutable from outside the class.
        /// The public property stays read-only.
        /// </summary>
        bool IImmutable.Immutable
        {
            get { return this.Immutable; }
            set { this.Immutable = value; }
        }

    }
}
