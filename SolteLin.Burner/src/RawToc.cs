using System;
using System.Collections.Generic;

namespace SolteLin.Burner
{
    /// <summary>
    /// Raw table of contents of a CD: first and last session and the raw TOC entries.
    /// </summary>
    public class RawToc
    {
        private short _firstSession;
        private short _lastSession;
        /// <summary>
        /// Filled only by CopyFromNative; stays empty when the handle is zero.
        /// </summary>
        private List<RawTocTrack> _tracks = new List<RawTocTrack>();

        /// <summary>
        /// Number of the first complete session.
        /// </summary>
        public short FirstSession
        {
            get { return _firstSession; }
        }

        /// <summary>
        /// Number of the last complete session.
        /// </summary>
        public short LastSession
        {
            get { return _lastSession; }
        }

        /// <summary>
        /// Raw TOC entries (track and A0/A1/A2... points).
        /// </summary>
        public IList<RawTocTrack> Tracks
        {
            // Returns the list itself, so callers can add or remove entries; that does not touch
            // the native TOC.
            get { return _tracks; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nativeRawToc">Native RawToc object</param>
        internal RawToc(IntPtr nativeRawToc)
        {
            CopyFromNative(nativeRawToc);
        }

        private bool CopyFromNative(IntPtr nativeRawToc)
        {
            if (IntPtr.Zero == nativeRawToc)
                return false;

            // The native session numbers are narrowed to short.
            _firstSession = (short)NativeAPI.RawToc_firstSession(nativeRawToc);
            _lastSession = (short)NativeAPI.RawToc_lastSession(nativeRawToc);

            IntPtr nativeTracks = NativeAPI.RawToc_tracks(nativeRawToc);
            int count = NativeAPI.RawTocTrackList_count(nativeTracks);
            // Entries keep native order, and each is copied into its own RawTocTrack, so nothing
            // refers to the native list afterwards.
            for (int i = 0; i < count; i++)
            {
                _tracks.Add(new RawTocTrack(NativeAPI.RawTocTrackList_at(nativeTracks, i)));
            }

            return true;
        }
    }
}
