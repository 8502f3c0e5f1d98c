/*
 * Holds a managed copy of one CD session (its MCN, session type, track list, raw TOC points and a
 * link to the following session) and converts it to and from a native session object.
 * CopyFromNative fills the fields first, then tracks, raw points and the next session. It recurses
 * down the native session chain, so one call builds the whole linked list. CopyToNative follows
 * the same order outward and creates a native object for each next session. Only the five points
 * A0, A1, A2, B0 and C0 are ever transferred.
 */
namespace SolteLin.Burner
{
	using System;
	using System.Collections.Generic;

	public class CDSession
	{
		private List<CDTrack> _tracks;
		/// <summary>
		/// Raw TOC entries keyed by point. A missing key means the point is absent, and GetRawPoint
		/// reports it as null.
		/// </summary>
		private Dictionary<RawPoint, RawTocTrack> _rawPoints;

		public CDSession()
		{
			this.Mcn = String.Empty;
			this.Type = SessionType.Cdda;
			this._tracks = new List<CDTrack>();
			this._rawPoints = new Dictionary<RawPoint, RawTocTrack>();
		}

		public SessionType Type { get; set; }

		/// <summary>
		/// Taken from the last track's PostgapEnd plus one, so only the final list entry counts and
		/// the list order decides the result. For example, a last PostgapEnd of 299 gives 300,
		/// while 0 or a negative value gives 0.
		/// </summary>
		public int Length
		{
			get {
				if (this._tracks.Count == 0) {
					return 0;
				}

				int total = 0;

				if (0 < this._tracks.Count) {
					total = this._tracks[this._tracks.Count - 1].PostgapEnd;
				}

				if (0 < total) {
					return (total + 1);
				}
				else {
					return 0;
				}
			}
		}

		public string Mcn { get; set; }

		public CDSession NextCDSession { get; set; }

		public IList<CDTrack> Tracks
		{
			get {
				return this._tracks;
			}
		}

		public RawTocTrack GetRawPoint(RawPoint point)
		{
			if (this._rawPoints.ContainsKey(point)) {
				return this._rawPoints[point];
			}
			return null;
		}

		/// <summary>
		/// Adds or overwrites the entry for the point. The result is always true.
		/// </summary>
		public bool SetRawPoint(RawPoint point, RawTocTrack rawTocTrack)
		{
			this._rawPoints[point] = rawTocTrack;
			return true;
		}

		/// <summary>
		/// Removing a point that is not present does nothing.
		/// </summary>
		public void ClearRawPoint(RawPoint point)
		{
			this._rawPoints.Remove(point);
		}

		/// <summary>
		/// Returns null for a zero pointer instead of an empty session.
		/// </summary>
		internal static CDSession CreateFromNative(IntPtr nativeCDSession)
		{
			if (IntPtr.Zero == nativeCDSession) {
				return null;
			}

			CDSession session = new CDSession();
			session.CopyFromNative(nativeCDSession);
			return session;
		}

		internal bool CopyFromNative(IntPtr nativeCDSession)
		{
			if (IntPtr.Zero == nativeCDSession) {
				return false;
			}

			this.Mcn = NativeAPI.CDSession_mcnString(nativeCDSession);
			this.Type = NativeAPI.CDSession_type(nativeCDSession);

			this.CopyTracksFromNative(nativeCDSession);
			this.CopyRawPointsFromNative(nativeCDSession);
			this.CopyNextSessionFromNative(nativeCDSession);
		
			return true;
		}

		private void CopyTracksFromNative(IntPtr nativeCDSession)
		{
			// Cleared first, so a zero pointer or a missing native track list leaves an empty list
			// rather than stale tracks.
			this._tracks.Clear();

			if (IntPtr.Zero == nativeCDSession) {
				return;
			}

			IntPtr tracksPtr = NativeAPI.CDSession_tracks(nativeCDSession);

			if (IntPtr.Zero == tracksPtr) {
				return;
			}

			int count = NativeAPI.CDTrackList_count(tracksPtr);
			for (int i = 0; i < count; i++) {
				IntPtr nativeTrack = NativeAPI.CDTrackList_at(tracksPtr, i);
				// Zero entries in the native list are skipped, so the managed count can be lower
				// than the native count.
				if (IntPtr.Zero == nativeTrack) {
					continue;
				}

				CDTrack track = new CDTrack();
				track.CopyFromNative(nativeTrack);
				this._tracks.Add(track);
			}
		}

		private void CopyRawPointsFromNative(IntPtr nativeCDSession)
		{
			this._rawPoints.Clear();

			if (IntPtr.Zero == nativeCDSession) {
				return;
			}

			// Each point is looked up separately. Points the native session lacks stay out of the
			// dictionary.
			this.CopyRawPointFromNative(nativeCDSession, RawPoint.A0);
			this.CopyRawPointFromNative(nativeCDSession, RawPoint.A1);
			this.CopyRawPointFromNative(nativeCDSession, RawPoint.A2);
			this.CopyRawPointFromNative(nativeCDSession, RawPoint.B0);
			this.CopyRawPointFromNative(nativeCDSession, RawPoint.C0);
		}

		private void CopyRawPointFromNative(IntPtr nativeCDSession, RawPoint rawPoint)
		{
			if (IntPtr.Zero == nativeCDSession) {
				return;
			}

			IntPtr nativeRawPoint = NativeAPI.CDSession_rawPoint(nativeCDSession, rawPoint);

			if (IntPtr.Zero == nativeRawPoint) {
				return;
			}

			RawTocTrack rawTocTrack = new RawTocTrack(nativeRawPoint);
			this._rawPoints[rawPoint] = rawTocTrack;
		}

		private void CopyNextSessionFromNative(IntPtr nativeCDSession)
		{
			if (IntPtr.Zero == nativeCDSession) {
				return;
			}

			IntPtr nextNativeCDSession = NativeAPI.CDSession_nextSession(nativeCDSession);

			if (IntPtr.Zero == nextNativeCDSession) {
				this.NextCDSession = null;
				return;
			}

			// Recurses through CopyFromNative, so a chain of N native sessions yields N linked
			// managed sessions.
			CDSession nextCDSession = new CDSession();
			nextCDSession.CopyFromNative(nextNativeCDSession);
			this.NextCDSession = nextCDSession;
		}

		internal bool CopyToNative(IntPtr nativeCDSession)
		{
			if (IntPtr.Zero == nativeCDSession) {
				return false;
			}

			NativeAPI.CDSession_setMcn(nativeCDSession, this.Mcn);
			NativeAPI.CDSession_setType(nativeCDSession, this.Type);

			this.CopyTracksToNative(nativeCDSession);
			this.CopyRawPointsToNative(nativeCDSession);
			this.CopyNextSessionToNative(nativeCDSession);
			return true;
		}

		private void CopyTracksToNative(IntPtr nativeCDSession)
		{
			if (IntPtr.Zero == nativeCDSession) {
				return;
			}

			int count = this._tracks.Count;
			// When the managed list is empty, nothing happens on the native side: the native track
			// list is neither cleared nor rebuilt.
			if (0 < count) {
				IntPtr tracksPtr = NativeAPI.CDSession_tracks(nativeCDSession);

				if (IntPtr.Zero == tracksPtr) {
					return;
				}

				NativeAPI.CDTrackList_clear(tracksPtr);
				for (int i = 0; i < count; i++) {
					CDTrack track = this._tracks[i];

					if (null != track) {
						// Each track gets a fresh native object that is filled, added to the list
						// and then released, so this method keeps no handle of its own. Null
						// entries in the managed list are skipped.
						IntPtr nativeTrack = NativeAPI.CreateCDTrack();

						if (IntPtr.Zero != nativeTrack) {
							track.CopyToNative(nativeTrack);
							NativeAPI.CDTrackList_add(tracksPtr, nativeTrack);
							NativeAPI.CDTrack_release(nativeTrack);
						}
					}
				}
			}
		}

		private void CopyRawPointsToNative(IntPtr nativeCDSession)
		{
			if (IntPtr.Zero == nativeCDSession) {
				return;
			}

			this.CopyRawPointToNative(nativeCDSession, RawPoint.A0);
			this.CopyRawPointToNative(nativeCDSession, RawPoint.A1);
			this.CopyRawPointToNative(nativeCDSession, RawPoint.A2);
			this.CopyRawPointToNative(nativeCDSession, RawPoint.B0);
			this.CopyRawPointToNative(nativeCDSession, RawPoint.C0);
		}

		private void CopyRawPointToNative(IntPtr nativeCDSession, RawPoint rawPoint)
		{
			if (IntPtr.Zero == nativeCDSession) {
				return;
			}

			RawTocTrack rawTocTrack = this.GetRawPoint(rawPoint);
			// A point missing on the managed side writes a zero pointer, so the native point is
			// cleared rather than left as it was.
			if (rawTocTrack == null) {
				NativeAPI.CDSession_setRawPoint(nativeCDSession, rawPoint, IntPtr.Zero);
				return;
			}

			IntPtr nativeRawPoint = NativeAPI.CreateRawTocTrack();
			rawTocTrack.CopyToNative(nativeRawPoint);

			NativeAPI.CDSession_setRawPoint(nativeCDSession, rawPoint, nativeRawPoint);
			NativeAPI.RawTocTrack_release(nativeRawPoint);
		}

		private void CopyNextSessionToNative(IntPtr nativeCDSession)
		{
			if (IntPtr.Zero == nativeCDSession) {
				return;
			}

			if (this.NextCDSession == null) {
				NativeAPI.CDSession_setNextSession(nativeCDSession, IntPtr.Zero);
				return;
			}

			// Recurses through CopyToNative for the whole chain. The local handle is released once
			// it is attached, and a null NextCDSession clears the native link above.
			IntPtr nextNativeCDSession = NativeAPI.CreateCDSession();
			this.NextCDSession.CopyToNative(nextNativeCDSession);

			NativeAPI.CDSession_setNextSession(nativeCDSession, nextNativeCDSession);
			NativeAPI.CDSession_release(nextNativeCDSession);
		}
	}
}
