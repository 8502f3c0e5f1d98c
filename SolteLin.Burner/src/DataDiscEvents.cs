/*
 * Event argument types for data disc operations. Their constructors and most setters are internal,
 * so only library code creates and fills them.
 */
namespace SolteLin.Burner
{
	using System;

	public class DataDiscContinueEventArgs : EventArgs
	{
		/// <summary>
		/// The only publicly settable value in these types, so a handler can write its answer back.
		/// </summary>
		public bool Continue { get; set; }

		internal DataDiscContinueEventArgs()
		{ }
	}

	public class DataDiscProgressEventArgs : EventArgs
	{
		public long Position { get; internal set; }

		public long All { get; internal set; }

		internal DataDiscProgressEventArgs()
		{ }
	}

	public class DataDiscStatusEventArgs : EventArgs
	{
		public DataDiscStatus Status { get; internal set; }

		internal DataDiscStatusEventArgs()
		{ }
	}

	public class DataDiscFileStatusEventArgs : EventArgs
	{
		public int FileNumber { get; internal set; }

		public string FileName { get; internal set; }

		public int PercentWritten { get; internal set; }

		internal DataDiscFileStatusEventArgs()
		{ }
	}
}
