using System;

namespace SolteLin.Burner
{
	/// <summary>
	/// Contains information about an optical (CD, DVD or BD) disc/media.
	/// </summary>
	public class DiscInfo
	{
		#region Privates
		/// <summary>
		/// Fields are written only by CopyFromNative, so instances are read-only snapshots taken at
		/// construction.
		/// </summary>
		private DiscStatus _discStatus;
		private Int16 _firstTrack;
		private Int16 _lastTrack;
		private bool _erasable;
		private Int16 _sessions;
		private SessionState _sessionState;
		#endregion

		#region Publics
		/// <summary>
		/// Gets the disc status.
		/// </summary>
		/// <value>
		/// The disc status.
		/// </value>
		public DiscStatus DiscStatus
		{
			get { return _discStatus; }
		}

		/// <summary>
		/// Gets the first track.
		/// </summary>
		/// <value>
		/// The first track.
		/// </value>
		public Int16 FirstTrack
		{
			get { return _firstTrack; }
		}

		/// <summary>
		/// Gets the last track.
		/// </summary>
		/// <value>
		/// The last track.
		/// </value>
		public Int16 LastTrack
		{
			get { return _lastTrack; }
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="DiscInfo"/> is erasable.
		/// </summary>
		/// <value>
		///   <c>true</c> if erasable; otherwise, <c>false</c>.
		/// </value>
		public bool Erasable
		{
			get { return _erasable; }
		}

		/// <summary>
		/// Gets the sessions.
		/// </summary>
		/// <value>
		/// The sessions.
		/// </value>
		public Int16 Sessions
		{
			get { return _sessions; }
		}

		/// <summary>
		/// Gets the state of the session.
		/// </summary>
		/// <value>
		/// The state of the session.
		/// </value>
		public SessionState SessionState
		{
			get { return _sessionState; }
		}
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="DiscInfo"/> class.
		/// </summary>
		/// <param name="nativeDiscInfo">The native disc info.</param>
		internal DiscInfo(IntPtr nativeDiscInfo)
		{
			CopyFromNative(nativeDiscInfo);
		}

		/// <summary>
		/// Copies from native.
		/// </summary>
		/// <param name="nativeDiscInfo">The native disc info.</param>
		private void CopyFromNative(IntPtr nativeDiscInfo)
		{
			// A zero handle leaves every field at its default: zero tracks and sessions, not
			// erasable, and DiscStatus and SessionState at their zero value.
			if (IntPtr.Zero == nativeDiscInfo)
				return;

			_discStatus = NativeAPI.DiscInfo_discStatus(nativeDiscInfo);
			// In an unchecked context the narrowing keeps only the low 16 bits, so a native 40000
			// would read as -25536.
			_firstTrack = (Int16)NativeAPI.DiscInfo_firstTrack(nativeDiscInfo);
			_lastTrack = (Int16)NativeAPI.DiscInfo_lastTrack(nativeDiscInfo);
			_erasable = NativeAPI.DiscInfo_isErasable(nativeDiscInfo);
			_sessions = (Int16)NativeAPI.DiscInfo_sessions(nativeDiscInfo);
			_sessionState = NativeAPI.DiscInfo_sessionState(nativeDiscInfo);
		}
	}
}
