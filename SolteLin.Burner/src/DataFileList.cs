/*
 * Keeps a DataFile's children in a list and maintains each child's Parent link. Adding sets the
 * link to the owner; removing, clearing or replacing sets it to null. Add refuses items that
 * already have a parent, so a node must be removed from its old list before Add will take it.
 */
using System;
using System.Collections.Generic;

namespace SolteLin.Burner
{
	public class DataFileList : IEnumerable<DataFile>
	{
		internal DataFileList(DataFile owner)
		{
            _owner = owner;
            _files = new System.Collections.Generic.List<DataFile>();
		}

		public IEnumerator<DataFile> GetEnumerator()
		{
			return _files.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		/// <summary>
		/// Returns false and changes nothing when the item already has a parent. On success the
		/// owner is also marked as a directory.
		/// </summary>
		public bool Add(DataFile item)
		{
			if (null == item)
				throw new NullReferenceException();

			if (null != item.Parent)
				return false;

			_files.Add(item);
            item.Parent = _owner;

            if (null != _owner)
                _owner.IsDirectory = true;

			return true;
		}

		public void Clear()
		{
			foreach (DataFile df in _files)
			{
				if (null != df)
					df.Parent = null;
			}

			_files.Clear();
		}

		public int IndexOf(DataFile item)
		{
			return _files.IndexOf(item);
		}

		public void Remove(DataFile item)
		{
			// Items held by another list, or by no list, are ignored without error.
			if (item.Parent != _owner)
                return;

			_files.Remove(item);
			item.Parent = null;
		}

		public void RemoveAt(int index)
		{
			if ((0 <= index) && (index < _files.Count))
			{
				_files[index].Parent = null;
				_files.RemoveAt(index);
				return;
			}

			throw new ArgumentOutOfRangeException();
		}

		public int Count
		{
			get
			{
				return _files.Count;
			}
		}

		public DataFile this[int index]
		{
			set
			{
				DataFile item = value;

				DataFile old = null;
				if ((0 <= index) && (index < _files.Count))
				{
					old = _files[index];
				}
				else
				{
					throw new ArgumentOutOfRangeException();
				}

				// Replacing clears the old item's Parent and sets the new item's to the owner. A
				// null value is stored as given.
				if (null != old)
					old.Parent = null;
				if (null != item)
					item.Parent = _owner;

				_files[index] = item;
			}

			get
			{
				return _files[index];
			}
		}

		private DataFile _owner = null;
		private IList<DataFile> _files = null;
	}
}
