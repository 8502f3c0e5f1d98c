using System;
using System.Linq;

namespace SolteLin.Burner
{
	/// <summary>
	/// Defines a container for files on an optical media device.
	/// </summary>
	public class DiscArchive : IDisposable
	{
		/// <summary>
		/// Internal native reference.
		/// </summary>
		private IntPtr _nativeRef;

		/// <summary>
		/// Callbacks
		/// </summary>
		private NativeAPI.DiscArchiveCallback _nativeCallback;
		/// <summary>
		/// The callback and footer policy structs are held in fields so their delegates stay
		/// reachable while native code may call them; a marshaled delegate that has been collected
		/// cannot be called back.
		/// </summary>
		private NativeAPI.DiscArchiveFooterPolicy _nativeFooterPolicy;

		/// <summary>
		/// The archive content
		/// </summary>
		private DataFile _archiveContent;

		/// <summary>
		/// The archive footer
		/// </summary>
		private DataFile _archiveFooter;

		/// <summary>
		/// Gets called if something is going to be renamed.
		/// </summary>
		public event EventHandler<DiscArchiveRequestRenameEventArgs> OnRequestRename;

		/// <summary>
		/// Called if something is wrong with a file
		/// </summary>
		public event EventHandler<DiscArchiveFileErrorEventArgs> OnSourceFileError;

		/// <summary>
		/// Gets called when items are going to be added to a layout.
		/// </summary>
		public event EventHandler<DiscArchiveAddFileToLayoutEventArgs> OnAddFileToLayout;

		/// <summary>
		/// Gets the called when the footer size is about to be calculated.
		/// </summary>
		public event EventHandler<DiscArchiveFooterSizeEventArgs> OnFooterSize;

		/// <summary>
		/// One instance is reused by every read of Error, so an ErrorInfo returned earlier is
		/// overwritten in place by the next read.
		/// </summary>
		private ErrorInfo _errorInfo = new ErrorInfo();

		/// <summary>
		/// Initializes a new instance of the <see cref="DiscArchive"/> class.
		/// </summary>
		public DiscArchive()
		{
			_nativeRef = NativeAPI.CreateDiscArchive();
			_archiveContent = null;
			_archiveFooter = null;

			// setup callbacks
			_nativeCallback = new NativeAPI.DiscArchiveCallback();
			_nativeCallback.onRequestRename = new NativeAPI.DiscArchiveCallback_onRequestRename(OnNativeRequestRename);
			_nativeCallback.onSourceFileErrorWithPath = new NativeAPI.DiscArchiveCallback_onSourceFileErrorWithPath(OnNativeSourceFileErrorWithPath);

			_nativeFooterPolicy = new NativeAPI.DiscArchiveFooterPolicy();
			_nativeFooterPolicy.add = new NativeAPI.DiscArchiveFooterPolicy_add(OnNativeAddFileToLayout);
			_nativeFooterPolicy.size = new NativeAPI.DiscArchiveFooterPolicy_size(OnNativeFooterSize);

			NativeAPI.DiscArchive_setCallback(_nativeRef, _nativeCallback);
			NativeAPI.DiscArchive_setFooterPolicy(_nativeRef, _nativeFooterPolicy);
		}

		#region Private methods

		/// <summary>
		/// Gets a value indicating whether this instance is disposed.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is disposed; otherwise, <c>false</c>.
		/// </value>
		private Boolean isDisposed
		{
			get
			{
				// A zero handle is the only disposed marker, so setting NativeRef to IntPtr.Zero
				// has the same effect as Dispose for every checked member.
				if (IntPtr.Zero == _nativeRef)
					return true;
				return false;
			}
		}

		/// <summary>
		/// Checks the disposed.
		/// </summary>
		/// <exception cref="System.ObjectDisposedException"></exception>
		private void CheckDisposed()
		{
			if (isDisposed)
				throw new ObjectDisposedException(null);
		}

		/// <summary>
		/// Disposes the native.
		/// </summary>
		private void DisposeNative()
		{
			if (isDisposed)
				return;

			// The callback is detached while the handle is still valid, before the release.
			NativeAPI.DiscArchive_setCallback(_nativeRef, null);

			NativeAPI.DiscArchive_release(_nativeRef);
			// Zeroing the handle makes a second call, from Dispose or the finalizer, return early
			// instead of releasing twice.
			_nativeRef = IntPtr.Zero;
		}

		#endregion

		#region IDisposable interface

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			DisposeNative();

			_nativeCallback = null;

			// The native handle is already released, so the finalizer has nothing left to do.
			GC.SuppressFinalize(this);
		}

		~DiscArchive()
		{
			// Runs only if Dispose was never called; only the native handle is released here.
			DisposeNative();
		}

		#endregion

		/// <summary>
		/// Internal native reference.
		/// </summary>
		internal IntPtr NativeRef
		{
			get { return _nativeRef; }
			// Writing IntPtr.Zero here marks the archive as disposed without releasing the native
			// object.
			set { _nativeRef = value; }
		}

		/// <summary>
		/// Gets or sets the content of the archive.
		/// </summary>
		/// <value>
		/// The content.
		/// </value>
		public DataFile Content
		{
			get
			{
				CheckDisposed();
				return _archiveContent;
			}
			set
			{
				CheckDisposed();
				// The managed object is kept for the getter, while the native side gets its own
				// handle from ToNative; null is passed as IntPtr.Zero.
				_archiveContent = value;
				IntPtr nativeFile = IntPtr.Zero;
				if (_archiveContent != null) { nativeFile = _archiveContent.ToNative(); }
				NativeAPI.DiscArchive_setContent(_nativeRef, nativeFile);
				// The handle from ToNative is released right after the hand-over, so this wrapper
				// keeps no native reference to the content of its own.
				if (IntPtr.Zero != nativeFile) { NativeAPI.DataFile_release(nativeFile); }
			}
		}

		/// <summary>
		/// Gets or sets the contents of the footer.
		/// </summary>
		/// <value>
		/// The footer.
		/// </value>
		public DataFile Footer
		{
			get
			{
				CheckDisposed();
				return _archiveFooter;
			}
			set
			{
				CheckDisposed();
				_archiveFooter = value;
				IntPtr nativeFile = IntPtr.Zero;
				if (_archiveFooter != null) { nativeFile = _archiveFooter.ToNative(); }
				NativeAPI.DiscArchive_setFooter(_nativeRef, nativeFile);
				// Same hand-over as Content: a null footer is passed as IntPtr.Zero, and the
				// handle from ToNative is released straight after the call.
				if (IntPtr.Zero != nativeFile) { NativeAPI.DataFile_release(nativeFile); }
			}
		}

		/// <summary>
		/// Starts preparing the archive for burning.
		/// </summary>
		/// <returns></returns>
		public bool PrepareArchive()
		{
			CheckDisposed();
			return NativeAPI.DiscArchive_prepareArchive(_nativeRef);
		}

		/// <summary>
		/// Gets whether there are more discs to go or not.
		/// </summary>
		public bool HasNextDisc
		{
			get
			{
				CheckDisposed();
				return NativeAPI.DiscArchive_hasNextDisc(_nativeRef);
			}
		}

		/// <summary>
		/// Prepares the layout with the specified device.
		/// </summary>
		/// <param name="device">The device performing the burn.</param>
		/// <param name="keepExistingContent">if set to <c>true</c>, the contents of the medium will not be erased.</param>
		/// <returns></returns>
		public DiscLayout PrepareLayout(Device device, bool keepExistingContent)
		{
			CheckDisposed();
			IntPtr nativeDevice = IntPtr.Zero;
			// A null device is passed as IntPtr.Zero.
			if (device != null) { nativeDevice = device.NativeRef; }
			return DiscLayout.FromNative(NativeAPI.DiscArchive_prepareLayout(_nativeRef, nativeDevice, keepExistingContent));
		}

		/// <summary>
		/// Commits the layout.
		/// </summary>
		/// <param name="layout">The layout.</param>
		/// <returns></returns>
		public bool CommitLayout(DiscLayout layout)
		{
			CheckDisposed();
			IntPtr nativeLayout = IntPtr.Zero;
			if (layout != null) { nativeLayout = layout.NativeRef; }
			// The layout's handle is cleared whether the commit succeeded or not, so a layout can
			// be committed or rolled back only once; using it again passes IntPtr.Zero.
			bool success = NativeAPI.DiscArchive_commitLayout(_nativeRef, nativeLayout);
			// free up internal native state:
			if (layout != null) { layout.NativeRef = IntPtr.Zero; }
			return success;
		}

		/// <summary>
		/// Rollbacks the layout.
		/// </summary>
		/// <param name="layout">The layout.</param>
		/// <returns></returns>
		public bool RollbackLayout(DiscLayout layout)
		{
			CheckDisposed();
			IntPtr nativeLayout = IntPtr.Zero;
			if (layout != null) { nativeLayout = layout.NativeRef; }
			// As with CommitLayout, the layout's handle is cleared whatever the result, so the
			// layout cannot be handed over a second time.
			bool success = NativeAPI.DiscArchive_rollbackLayout(_nativeRef, nativeLayout);
			// free up internal native state:
			if (layout != null) { layout.NativeRef = IntPtr.Zero; }
			return success;
		}

		/// <summary>
		/// Gets error code and error message from the last operation on this object.
		/// </summary>
		/// <returns></returns>
		public ErrorInfo Error
		{
			get
			{
				CheckDisposed();
				// The native error is copied again on every read, so the result reflects the state
				// at the time of the read.
				IntPtr nativeError = NativeAPI.DiscArchive_error(_nativeRef);
				_errorInfo.CopyFromNative(nativeError);
				return _errorInfo;
			}
		}

		/// <summary>
		/// Called when [native request rename].
		/// </summary>
		/// <param name="originalLayoutPath">The original layout path.</param>
		/// <param name="newLayoutPath">The new layout path.</param>
		/// <param name="context">The context.</param>
		/// <returns></returns>
		private bool OnNativeRequestRename(String originalLayoutPath, String newLayoutPath, IntPtr context)
		{
			// Copying the event to a local keeps an unsubscribe on another thread from making it
			// null between the check and the call.
			EventHandler<DiscArchiveRequestRenameEventArgs> handler = OnRequestRename;
			if (handler != null)
			{
				DiscArchiveRequestRenameEventArgs args = new DiscArchiveRequestRenameEventArgs(originalLayoutPath, newLayoutPath);
				handler(this, args);

				// When approved, the new name is also applied to the managed tree; the footer is
				// searched first and the content only if the footer does not hold the path.
				if (args.RenameApproved)
				{
					// rename the existing file:
					if (!ProcessRenameItem(originalLayoutPath, newLayoutPath, _archiveFooter))
					{
						ProcessRenameItem(originalLayoutPath, newLayoutPath, _archiveContent);
					}
				}

				// The handler's decision goes back to native code; with no handler every rename is
				// approved.
				return args.RenameApproved;
			}

			// approve the rename if there are no alternatives
			return true;
		}

		/// <summary>
		/// Called when [native source file error with path].
		/// </summary>
		/// <param name="sourcePath">The source path.</param>
		/// <param name="layoutPath">The layout path.</param>
		/// <param name="nativeError">The native error.</param>
		/// <param name="context">The context.</param>
		private void OnNativeSourceFileErrorWithPath(string sourcePath, string layoutPath, IntPtr nativeError, IntPtr context)
		{
			EventHandler<DiscArchiveFileErrorEventArgs> handler = OnSourceFileError;
			if (handler != null)
			{
				// A fresh ErrorInfo per call, so each event carries its own error, unlike the
				// shared instance behind Error.
				ErrorInfo error = new ErrorInfo();
				error.CopyFromNative(nativeError);

				DiscArchiveFileErrorEventArgs args = new DiscArchiveFileErrorEventArgs()
				{
					SourcePath = sourcePath,
					LayoutPath = layoutPath,
					Error = error
				};

				handler(this, args);
			}
		}

		/// <summary>
		/// Called when [native add file to layout].
		/// </summary>
		/// <param name="nativeDataFile">The native data file.</param>
		/// <param name="maxIncrement">The maximum increment.</param>
		/// <param name="context">The context.</param>
		/// <returns></returns>
		private bool OnNativeAddFileToLayout(IntPtr nativeDataFile, Int64 maxIncrement, IntPtr context)
		{
			EventHandler<DiscArchiveAddFileToLayoutEventArgs> handler = OnAddFileToLayout;
			if (handler != null)
			{
				DataFile df = null;
				// A zero pointer reaches the handler as a null DataFile.
				if (IntPtr.Zero != nativeDataFile)
				{
					// we create a temporary object that doesn't dispose the native reference
					// by using the factory method FromNative with the parameter false, which
					// we need since we don't own the native file object.
					df = DataFile.FromNative(nativeDataFile, false);
				}

				DiscArchiveAddFileToLayoutEventArgs args = new DiscArchiveAddFileToLayoutEventArgs(df, maxIncrement);
				handler(this, args);

				return args.AddApproved;
			}

			// If there was no event handler, we approve something by default.
			return true;
		}

		/// <summary>
		/// Called when [native footer size].
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns></returns>
		private Int64 OnNativeFooterSize(IntPtr context)
		{
			EventHandler<DiscArchiveFooterSizeEventArgs> handler = OnFooterSize;
			if (handler != null)
			{
				DiscArchiveFooterSizeEventArgs args = new DiscArchiveFooterSizeEventArgs();
				handler(this, args);

				// The handler's Size goes straight to native code; with no handler the footer is
				// reported as zero bytes.
				return args.Size;
			}

			// If there was no event handler, the footer size is zero.
			return 0;
		}

		/// <summary>
		/// Renames an item in the data tree.
		/// </summary>
		/// <param name="originalLayoutPath">The original layout path.</param>
		/// <param name="newLayoutPath">The new layout path.</param>
		/// <param name="root">The root.</param>
		private bool ProcessRenameItem(string originalLayoutPath, string newLayoutPath, DataFile root)
		{
			if (null != root)
			{
				// find the file in the archive contents:
				DataFile dataFile = root.Find(originalLayoutPath);
				if (null != dataFile)
				{
					// Only the part after the last '/' or '\' becomes the long filename, e.g.
					// "docs/old/a.txt" gives "a.txt". With neither separator the name is left as
					// is, yet the item still counts as found.
					int lastSlash = newLayoutPath.LastIndexOfAny(new char[] { '/', '\\' });
					if (-1 != lastSlash)
					{
						string newLongFilename = newLayoutPath.Substring(lastSlash + 1);
						dataFile.LongFilename = newLongFilename;
					}

					return true;
				}
			}

			// False covers both a null root and a path not in the tree, which sends the caller on
			// to the content tree.
			return false;
		}
	}
}
