/*
 * Holds a CD track's positions, type, ISRC, index list and mode list, and copies them to and from
 * a native track. Lengths are inclusive ranges computed from those positions. Both copy directions
 * set the scalar fields first, then rebuild the target's index and mode lists from scratch.
 */
namespace SolteLin.Burner
{
	using System;
	using System.Collections.Generic;

	public class CDTrack
	{
		/// <summary>
		/// A new track has every position at 0 and empty lists, so Length and TotalLength both
		/// start at 1.
		/// </summary>
		public CDTrack()
		{
			this.Type = TrackType.Audio;
			this.Start = 0;
			this.PregapStart = 0;
			this.PostgapEnd = 0;
			this.Isrc = String.Empty;
			this.End = 0;
			this._indexes = new List<int>();
			this._cdModes = new List<CDMode>();
		}

		public TrackType Type { get; set; }

		public int PregapStart { get; set; }

		public int PostgapEnd { get; set; }

		public int Start { get; set; }

		public int End { get; set; }

		public string Isrc { get; set; }
		
		public IList<int> Indexes
		{
			get {
				return this._indexes;
			}
		}
		private List<int> _indexes = new List<int>();

		public IList<CDMode> Modes
		{
			get {
				return this._cdModes;
			}
		}
		private List<CDMode> _cdModes = new List<CDMode>();

		/// <summary>
		/// Inclusive count: Start 150 and End 449 give 449 - 150 + 1 = 300.
		/// </summary>
		public int Length
		{
			get {
				return (this.End - this.Start + 1);
			}
		}

		/// <summary>
		/// Same inclusive rule over the pregap-to-postgap span: PregapStart 0 and PostgapEnd 449
		/// give 450.
		/// </summary>
		public int TotalLength
		{
			get {
				return (this.PostgapEnd - this.PregapStart + 1);
			}
		}

		internal bool CopyFromNative(IntPtr nativeCDTrack)
		{
			if (IntPtr.Zero == nativeCDTrack) {
				return false;
			}

			this.End = NativeAPI.CDTrack_end(nativeCDTrack);
			this.Isrc = NativeAPI.CDTrack_isrcString(nativeCDTrack);
			this.PostgapEnd = NativeAPI.CDTrack_postgapEnd(nativeCDTrack);
			this.PregapStart = NativeAPI.CDTrack_pregapStart(nativeCDTrack);
			this.Start = NativeAPI.CDTrack_start(nativeCDTrack);
			this.Type = NativeAPI.CDTrack_type(nativeCDTrack);

			this.CopyCDIndexesFromNative(nativeCDTrack);
			this.CopyCDModesFromNative(nativeCDTrack);

			return true;
		}

		private void CopyCDIndexesFromNative(IntPtr nativeCDTrack)
		{
			// Cleared before the zero checks, so a missing native list leaves an empty list.
			this._indexes.Clear();
			if (IntPtr.Zero == nativeCDTrack) {
				return;
			}

			IntPtr indexesPtr = NativeAPI.CDTrack_indexes(nativeCDTrack);

			if (IntPtr.Zero == indexesPtr) {
				return;
			}

			int count = NativeAPI.CDIndexList_count(indexesPtr);
			for (int i = 0; i < count; i++) {
				this._indexes.Add(NativeAPI.CDIndexList_at(indexesPtr, i));
			}
		}

		private void CopyCDModesFromNative(IntPtr nativeCDTrack)
		{
			this._cdModes.Clear();

			if (IntPtr.Zero == nativeCDTrack) {
				return;
			}

			IntPtr modesPtr = NativeAPI.CDTrack_modes(nativeCDTrack);

			if (IntPtr.Zero == modesPtr) {
				return;
			}

			int count = NativeAPI.CDModeList_count(modesPtr);
			for (int i = 0; i < count; i++) {
				IntPtr nativeCDMode = NativeAPI.CDModeList_at(modesPtr, i);

				// Zero entries are skipped, so Modes may hold fewer items than the native count.
				if (IntPtr.Zero == nativeCDMode) {
					continue;
				}

				CDMode cdMode = new CDMode();
				cdMode.Position = NativeAPI.CDMode_pos(nativeCDMode);
				cdMode.Type = NativeAPI.CDMode_type(nativeCDMode);
				this._cdModes.Add(cdMode);
			}
		}

		internal bool CopyToNative(IntPtr nativeCDTrack)
		{
			if (IntPtr.Zero == nativeCDTrack) {
				return false;
			}

			NativeAPI.CDTrack_setEnd(nativeCDTrack, this.End);
			NativeAPI.CDTrack_setIsrc(nativeCDTrack, this.Isrc);
			NativeAPI.CDTrack_setPostgapEnd(nativeCDTrack, this.PostgapEnd);
			NativeAPI.CDTrack_setPregapStart(nativeCDTrack, this.PregapStart);
			NativeAPI.CDTrack_setStart(nativeCDTrack, this.Start);
			NativeAPI.CDTrack_setType(nativeCDTrack, this.Type);

			this.CopyCDIndexesToNative(nativeCDTrack);
			this.CopyCDModesToNative(nativeCDTrack);

			return true;
		}

		private void CopyCDIndexesToNative(IntPtr nativeCDTrack)
		{
			if (IntPtr.Zero == nativeCDTrack) {
				return;
			}

			IntPtr indexesPtr = NativeAPI.CDTrack_indexes(nativeCDTrack);

			if (IntPtr.Zero == indexesPtr) {
				return;
			}

			// The native list is cleared even when the managed list is empty, so an empty Indexes
			// empties the native side too.
			NativeAPI.CDIndexList_clear(indexesPtr);
			for (int i = 0, count = this._indexes.Count; i < count; ++i) {
				NativeAPI.CDIndexList_add(indexesPtr, this._indexes[i]);
			}
		}

		private void CopyCDModesToNative(IntPtr nativeCDTrack)
		{
			if (IntPtr.Zero == nativeCDTrack) {
				return;
			}

			IntPtr modesPtr = NativeAPI.CDTrack_modes(nativeCDTrack);

			if (IntPtr.Zero == modesPtr) {
				return;
			}

			NativeAPI.CDModeList_clear(modesPtr);
			for (int i = 0, count = this._cdModes.Count; i < count; ++i) {
				CDMode cdMode = this._cdModes[i];

				// Each mode gets a fresh native object that is filled, added and then released, so
				// no handle outlives the loop iteration.
				IntPtr nativeCDMode = NativeAPI.CreateCDMode();
				NativeAPI.CDMode_setPos(nativeCDMode, cdMode.Position);
				NativeAPI.CDMode_setType(nativeCDMode, cdMode.Type);
				NativeAPI.CDModeList_add(modesPtr, nativeCDMode);

				NativeAPI.CDMode_release(nativeCDMode);
			}
		}
	}
}
