using System;

namespace SolteLin.Burner
{
	/// <summary>
	/// Event arguments for the DiscLayout.OnProgress event.
	/// </summary>
	public class DiscLayoutProgressEventArgs : EventArgs
	{
		/// <summary>
		/// Int32 limits positions to 2,147,483,647 bytes, just under 2 GiB.
		/// </summary>
		private Int32 current;

		/// <summary>
		/// The current writing position (in bytes) of the current item.
		/// </summary>
		public Int32 Current
		{
			get { return current; }
			internal set { current = value; }
		}

		/// <summary>
		/// The same Int32 limit as Current applies to the item size.
		/// </summary>
		private Int32 all;

		/// <summary>
		/// The size (in bytes) of the current item.
		/// </summary>
		public Int32 All
		{
			get { return all; }
			set { all = value; }
		}
	}

	/// <summary>
	/// Event arguments for the DiscLayout.OnContinueWrite event.
	/// </summary>
	public class DiscLayoutContinueWriteEventArgs : EventArgs
	{
		/// <summary>
		/// Starts true so the burn goes on unless a handler sets Continue to false.
		/// </summary>
		private bool _continue = true;

		/// <summary>
		/// Whether to continue or not. Set to false if the application should abort the burn process.
		/// </summary>
		public bool Continue
		{
			get { return _continue; }
			set { _continue = value; }
		}
	}

	/// <summary>
	/// Event arguments for the DiscLayout.OnWriteFile event.
	/// </summary>
	public class DiscLayoutFileEventArgs : EventArgs
	{
		/// <summary>
		/// The source path.
		/// </summary>
		public String SourcePath { get; internal set; }

		/// <summary>
		/// The layout path.
		/// </summary>
		public String LayoutPath { get; internal set; }
	}

	/// <summary>
	/// Event arguments for the DiscLayout.OnFileError event.
	/// </summary>
	public class DiscLayoutFileErrorEventArgs : EventArgs
	{
		/// <summary>
		/// The source path.
		/// </summary>
		public String SourcePath { get; internal set; }

		/// <summary>
		/// The layout path.
		/// </summary>
		public String LayoutPath { get; internal set; }

		/// <summary>
		/// The error.
		/// </summary>
		public ErrorInfo Error { get; internal set; }
	}
}
