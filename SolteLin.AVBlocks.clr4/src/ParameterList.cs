namespace SolteLin.AVBlocks
{
    using System.Collections.Generic;

    /// <summary>
    /// List of pin parameters.
    /// </summary>
    public class ParameterList : IDictionary<string, object>, IImmutable
    {
        #region Private Fields

        /// <summary>
        /// Exposes the dictionary's explicit ICollection implementation, used by the pair-based
        /// Add, Contains, Remove, CopyTo and enumeration.
        /// </summary>
        private ICollection<KeyValuePair<string, object>> _col { get { return _dict; } }
        Dictionary<string, object> _dict = new Dictionary<string, object>();

        #endregion

        #region IImmutable Members

        /// <summary>
        /// Gets a <see cref="bool"/> value specifying if this object is immutable.
        /// </summary>
        public bool Immutable { get; private set; }

        /// <summary>
        /// Only through this interface can Immutable be changed; the public property is get-only.
        /// </summary>
        bool IImmutable.Immutable
        {
            get { return this.Immutable; }
            set { this.Immutable = value; }
        }

        #endregion

        #region IDictionary<string,object> Members

        /// <summary>
        /// Gets or sets an element with the specified key.
        /// </summary>
        /// <param name="key">Element key.</param>
        /// <returns>The element with the specified key.</returns>
        /// <exception cref="KeyNotFoundException">Key was not found.</exception>
        /// <exception cref="System.NotSupportedException">Equivalent to ErrorCode.NotSupported</exception>
        /// 
        public object this[string key]
        {
            // Throws KeyNotFoundException for a missing key. TryGetValue avoids the exception.
            get { return _dict[key]; }
            
            set
            {
                if (this.Immutable)
                {
                    throw new System.NotSupportedException(ErrorMessage.ObjectImmutable);
                }

                // Adds the key or overwrites its value. Add, by contrast, throws ArgumentException
                // on a duplicate key.
                _dict[key] = value;
            }
        }

        /// <summary>
        /// Adds the specified key and value to the dictionary.
        /// </summary>
        /// <param name="item">Item to add.</param>
        public void Add(KeyValuePair<string, object> item)
        {
            if (this.Immutable)
            {
                throw new System.NotSupportedException(ErrorMessage.ObjectImmutable);
            }

            // Like Add(key, value), this throws ArgumentException when the key already exists.
            _col.Add(item);
        }

        /// <summary>
        /// Adds the specified key and value to the dictionary.
        /// </summary>
        /// <param name="key">Element key.</param>
        /// <param name="value">Element value.</param>
        /// <exception cref="System.NotSupportedException">Equivalent to ErrorCode.NotSupported</exception>
        public void Add(string key, object value)
        {
            if (this.Immutable)
            {
                throw new System.NotSupportedException(ErrorMessage.ObjectImmutable);
            }

            _dict.Add(key,value);
        }

        /// <summary>
        /// Removes all keys and values from the dictionary.
        /// </summary>
        /// <exception cref="System.NotSupportedException">Equivalent to ErrorCode.NotSupported</exception>
        public void Clear()
        {
            if (this.Immutable)
            {
                throw new System.NotSupportedException(ErrorMessage.ObjectImmutable);
            }

            _dict.Clear();
        }

        /// <summary>
        /// Determines whether the dictionary contains a specific key and value.
        /// </summary>
        /// <param name="item">Item to search in the dictionary.</param>
        /// <returns>True if key was found; false otherwise</returns>
        public bool Contains(KeyValuePair<string, object> item)
        {
            // True only when the key exists and the stored value equals item.Value under default
            // object equality.
            return _col.Contains(item);
        }

        /// <summary>
        /// Determines whether the dictionary contains a specific key.
        /// </summary>
        /// <param name="key">Element key.</param>
        /// <returns>True if key was found; false otherwise</returns>
        public bool ContainsKey(string key)
        {
            return _dict.ContainsKey(key);
        }

        /// <summary>
        /// Gets the number of elements contained in the dictionary.
        /// </summary>
        public int Count
        {
            get { return _dict.Count; }
        }

        /// <summary>
        /// Copies the dictionary elements to the specified array.
        /// </summary>
        /// <param name="array">Array that receives the copied items.</param>
        /// <param name="arrayIndex">Index of the first element in the target array that receives the copied items.</param>
        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            _col.CopyTo(array,arrayIndex);
        }

        /// <summary>
        /// Returns the enumerator for the dictionary.
        /// </summary>
        /// <returns>The enumerator for the dictionary.</returns>
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            // Enumeration throws InvalidOperationException if the dictionary is changed while it
            // runs.
            return _col.GetEnumerator();
        }

        /// <summary>
        /// Gets a value indicating if the dictionary is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            // Tracks Immutable, so mutating calls throw NotSupportedException exactly when this is
            // true.
            get { return this.Immutable ; }
        }

        /// <summary>
        /// Gets a collection containing the keys in the dictionary.
        /// </summary>
        public ICollection<string> Keys
        {
            get { return _dict.Keys; }
        }

        /// <summary>
        /// Gets a collection containing the values in the dictionary.
        /// </summary>
        public ICollection<object> Values
        {
            get { return _dict.Values; }
        }

        /// <summary>
        /// Removes the specified item from the dictionary.
        /// </summary>
        /// <param name="item">Item to remove.</param>
        /// <returns>
        /// True if key was removed; false otherwise
        /// </returns>
        /// <exception cref="System.NotSupportedException">Equivalent to ErrorCode.NotSupported</exception>
        public bool Remove(KeyValuePair<string, object> item)
        {
            if (this.Immutable)
            {
                throw new System.NotSupportedException(ErrorMessage.ObjectImmutable);
            }

            // Removes the entry only when both key and value match, e.g. {"a",1} is not removed by
            // ("a",2).
            return _col.Remove(item);
        }

        /// <summary>
        /// Removes an element with the specified key from the dictionary.
        /// </summary>
        /// <param name="key">Element key.</param>
        /// <returns>
        /// True if key was found; false otherwise
        /// </returns>
        /// <exception cref="System.NotSupportedException">Equivalent to ErrorCode.NotSupported</exception>
        public bool Remove(string key)
        {
            if (this.Immutable)
            {
                throw new System.NotSupportedException(ErrorMessage.ObjectImmutable);
            }

            return _dict.Remove(key);
        }

        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        /// <param name="key">Element key.</param>
        /// <param name="value">When this method returns, contains the value associated with the specified key, if the key was found; otherwise, the default value for the type of the value parameter</param>
        /// <returns>True if key was found; false otherwise</returns>
        public bool TryGetValue(string key, out object value)
        {
            return _dict.TryGetValue(key, out value);
        }

        /// <summary>
        /// Returns the System.Collections.IEnumerator for the dictionary.
        /// </summary>
        /// <returns>The System.Collections.IEnumerator for the dictionary.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _dict.GetEnumerator();
        }

        #endregion
    }
}
