namespace SolteLin.AVBlocks
{
    using System;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Collection of <b>T</b>
    /// </summary>
    /// <typeparam name="T">Object type.</typeparam>
    public class ObjectCollection<T> : Collection<T>, IImmutable
    {
        /// <summary>
        /// Only items that implement IImmutable and are flagged count. A null item or any other
        /// type passes.
        /// </summary>
        private bool ItemImmutable(T item)
        {
            var immutable = item as IImmutable;

            return immutable != null && immutable.Immutable;
        }

        #region Collection<T> Members

        /// <summary>
        /// Removes all elements from the <see cref="Collection&lt;T>"/>. This method is protected.
        /// </summary>
        protected override void ClearItems()
        {
            if (this.Immutable)
            {
                throw new NotSupportedException(ErrorMessage.ObjectImmutable);
            }

            base.ClearItems();
        }

        /// <summary>
        /// Inserts an element into the <see cref="Collection&lt;T>"/> at the specified index. This method is protected.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="item">The object to insert.</param>
        protected override void InsertItem(int index, T item)
        {
            // A frozen item is refused even when the collection itself is still writable.
            if (this.Immutable || ItemImmutable(item))
            {
                throw new NotSupportedException(ErrorMessage.ObjectImmutable);
            }

            base.InsertItem(index, item);
        }

        /// <summary>
        /// Removes the element at the specified index of the <see cref="Collection&lt;T>"/>. This method is protected.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        protected override void RemoveItem(int index)
        {
            // Removal checks only the collection flag, not the removed item.
            if (this.Immutable)
            {
                throw new NotSupportedException(ErrorMessage.ObjectImmutable);
            }

            base.RemoveItem(index);
        }

        /// <summary>
        /// Replaces the element at the specified index. This method is protected.
        /// </summary>
        /// <param name="index">The zero-based index of the element to replace.</param>
        /// <param name="item">The new value for the element at the specified index.</param>
        protected override void SetItem(int index, T item)
        {
            if (this.Immutable || ItemImmutable(item))
            {
                throw new NotSupportedException(ErrorMessage.ObjectImmutable);
            }

            base.SetItem(index, item);
        }

        #endregion

        #region IImmutable Members

        /// <summary>
        /// Gets a <see cref="bool"/> value specifying if this object is immutable.
        /// </summary>
        public bool Immutable { get; private set; }

        /// <summary>
        /// Freezing goes through this explicit interface only, because the public setter is
        /// private. Setting false unfreezes the items as well.
        /// </summary>
        bool IImmutable.Immutable
        {
            get { return this.Immutable; }
            
            set
            {
                // Items is the inner list, so walking it does not run the overrides above.
                foreach (T item in this.Items)
                {
                    var immutable = item as IImmutable;

                    if (immutable != null)
                    {
                        immutable.Immutable = value;
                    }
                }

                // The flag is set after the items. If an item's setter throws, the collection
                // keeps its previous state.
                this.Immutable = value;
            }
        }

        #endregion
    }
}
