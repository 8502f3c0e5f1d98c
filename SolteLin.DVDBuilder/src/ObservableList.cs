/*
 * Wraps a List<T> and implements IList<T> only through explicit interface members, so callers must
 * go through an IList<T> or ICollection<T> reference. Each changing member performs the list
 * operation first and then raises OnChanged, so an operation that throws, such as one with an
 * out-of-range index, raises no event. Reads and enumeration pass straight to the inner list and
 * raise nothing.
 */
using System;
using System.Collections.Generic;

namespace SolteLin.DVDBuilder
{
    // A list that raises an event whenever its contents change.
    internal class ObservableList<T> : IList<T>
    {
        public event EventHandler OnChanged;

        private void FireChanged()
        {
            // Copying the handler to a local means an unsubscribe between the null check and the
            // call cannot cause a NullReferenceException.
            EventHandler handler = OnChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #region List<T> Impl
        #region IList<T> Members

        T IList<T>.this[int index]
        {
            get { return _impl[index]; }
            // An out-of-range index throws from the inner list before FireChanged runs.
            set { _impl[index] = value; FireChanged(); }
        }

        void ICollection<T>.Add(T item)
        {
            _impl.Add(item); FireChanged();
        }

        void ICollection<T>.Clear()
        {
            // Clear raises the event even when the list was already empty.
            _impl.Clear(); FireChanged();
        }

        void IList<T>.Insert(int index, T item)
        {
            _impl.Insert(index, item); FireChanged();
        }

        bool ICollection<T>.Remove(T item)
        {
            bool ret = _impl.Remove(item); FireChanged(); return ret;
        }

        void IList<T>.RemoveAt(int index)
        {
            _impl.RemoveAt(index); FireChanged();
        }

        #endregion

        #region IList<T> Members

        int IList<T>.IndexOf(T item)
        {
            return _impl.IndexOf(item);
        }

        bool ICollection<T>.Contains(T item)
        {
            return _impl.Contains(item);
        }

        int ICollection<T>.Count
        {
            get { return _impl.Count; }
        }

        bool ICollection<T>.IsReadOnly
        {
            get { return false; }
        }

        void ICollection<T>.CopyTo(T[] array, int arrayIndex)
        {
            _impl.CopyTo(array, arrayIndex);
        }

        IEnumerator<T> System.Collections.Generic.IEnumerable<T>.GetEnumerator()
        {
            // These are the inner list's enumerators, so changing the list through this wrapper
            // during enumeration makes the next MoveNext throw.
            return _impl.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _impl.GetEnumerator();
        }
        #endregion
        #endregion
        #region data members
        /// <summary>
        /// This inner list holds all the items, and every member reads or writes it directly.
        /// </summary>
        private List<T> _impl = new List<T>();
        #endregion
    }
}
