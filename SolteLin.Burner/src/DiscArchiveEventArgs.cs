using System;

namespace SolteLin.Burner
{
	/// <summary>
	/// Event Arguments for the DiscArchive.RequestRename event.
	/// </summary>
	public class DiscArchiveRequestRenameEventArgs : EventArgs
	{
		/// <summary>
		/// Gets or sets a value indicating whether [rename approved].
		/// </summary>
		/// <value>
		///   <c>true</c> if [rename approved]; otherwise, <c>false</c>.
		/// </value>
		public bool RenameApproved { get; set; }

		/// <summary>
		/// Gets the layout-path as specified by the DiscArchive.
		/// </summary>
		/// <value>
		/// The original layout path.
		/// </value>
		public string OriginalLayoutPath { get; internal set; }

		/// <summary>
		/// Gets the layout-path as the user wish to rename it to.
		/// </summary>
		/// <value>
		/// The new layout path.
		/// </value>
		public string NewLayoutPath { get; internal set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="DiscArchiveRequestRenameEventArgs"/> class.
		/// </summary>
		/// <param name="originalLayoutPath">The original layout path.</param>
		/// <param name="newLayoutPath">The new layout path.</param>
		internal DiscArchiveRequestRenameEventArgs(string originalLayoutPath, string newLayoutPath)
		{
			// Renames are approved unless a handler sets RenameApproved to false.
			RenameApproved = true;
			// Both paths are stored as given, with no null or format check.
			OriginalLayoutPath = originalLayoutPath;
			NewLayoutPath = newLayoutPath;
		}
	}

	/// <summary>
	/// Event Arguments for the DiscArchive.OnSourceFileError event.
	/// </summary>
	public class DiscArchiveFileErrorEventArgs : EventArgs
	{
		/// <summary>
		/// Gets the backing source file, or null if anything else is true.
		/// </summary>
		/// <value>
		/// The source path.
		/// </value>
		public string SourcePath { get; internal set; }

		/// <summary>
		/// Gets the layout path.
		/// </summary>
		/// <value>
		/// The layout path.
		/// </value>
		public string LayoutPath { get; internal set; }

		/// <summary>
		/// Gets the error.
		/// </summary>
		/// <value>
		/// The error.
		/// </value>
		public ErrorInfo Error { get; internal set; }
	}

	/// <summary>
	/// Event Arguments for the DiscArchive.OnFooterSize event.
	/// </summary>
	public class DiscArchiveFooterSizeEventArgs : EventArgs
	{
		/// <summary>
		/// Gets or sets the size.
		/// </summary>
		/// <value>
		/// The size.
		/// </value>
		public long Size { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="DiscArchiveFooterSizeEventArgs"/> class.
		/// </summary>
		internal DiscArchiveFooterSizeEventArgs()
		{
			// -1 lies outside any byte size, so a handler that leaves Size untouched can be told
			// apart from one that sets it, including to zero.
			Size = -1;
		}
	}

	/// <summary>
	/// Event arguments for the DiscArchive.OnAddFileToLayout event.
	/// </summary>
	public class DiscArchiveAddFileToLayoutEventArgs : EventArgs
	{
		/// <summary>
		/// Gets the maximum footer increment.
		/// </summary>
		/// <value>
		/// The maximum footer increment.
		/// </value>
		public long MaxFooterIncrement { get; internal set; }

		/// <summary>
		/// Gets or sets a value indicating whether [add approved].
		/// </summary>
		/// <value>
		///   <c>true</c> if [add approved]; otherwise, <c>false</c>.
		/// </value>
		public bool AddApproved { get; set; }

		/// <summary>
		/// Gets the data file to be added to the layout.
		/// </summary>
		/// <value>
		/// The file.
		/// </value>
		public DataFile File { get; internal set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="DiscArchiveAddFileToLayoutEventArgs"/> class.
		/// </summary>
		/// <param name="dataFile">The data file, or null if a model item.</param>
		/// <param name="maxIncrement">The max increment.</param>
		internal DiscArchiveAddFileToLayoutEventArgs(DataFile dataFile, long maxIncrement)
		{
			// Adding is approved unless a handler sets AddApproved to false.
			AddApproved = true;
			// MaxFooterIncrement is fixed at construction; handlers can read it but not change it.
			MaxFooterIncrement = maxIncrement;
			// No null check here, so File is null whenever the caller passes null.
			File = dataFile;
		}
	}
}
