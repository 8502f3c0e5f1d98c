using System;
using System.Collections.Generic;

namespace SolteLin.Burner
{
    /// <summary>
    /// Table of contents of the disc or image: first and last track and the tracks.
    /// </summary>
    public class Toc
    {
        private short _firstTrack;
        private short _lastTrack;
        private List<TrackInfo> _tracks = new List<TrackInfo>();

        /// <summary>
        /// Number of the first track.
        /// </summary>
        public short FirstTrack
        {
            get { return _firstTrack; }
        }

        /// <summary>
        /// Number of the last track.
        /// </summary>
        public short LastTrack
        {
            get { return _lastTrack; }
        }

        /// <summary>
        /// Tracks of the table of contents.
        /// </summary>
        public IList<TrackInfo> Tracks
        {
            // The internal list itself is returned, so changes a caller makes through IList show
            // up in this Toc.
            get { return _tracks; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nativeToc">Native Toc object</param>
        internal Toc(IntPtr nativeToc)
        {
            CopyFromNative(nativeToc);
        }

        /// <summary>
        /// The constructor ignores the result; for a zero handle both track numbers stay 0 and
        /// Tracks is empty.
        /// </summary>
        private bool CopyFromNative(IntPtr nativeToc)
        {
            if (IntPtr.Zero == nativeToc)
                return false;

            // Track numbers are cast to short.
            _firstTrack = (short)NativeAPI.Toc_firstTrack(nativeToc);
            _lastTrack = (short)NativeAPI.Toc_lastTrack(nativeToc);

            // Each native track is copied into a managed TrackInfo, keeping the native order from
            // index 0 to count - 1; a count of 0 leaves Tracks empty.
            IntPtr nativeTracks = NativeAPI.Toc_tracks(nativeToc);
            int count = NativeAPI.TrackInfoList_count(nativeTracks);
            for (int i = 0; i < count; i++)
            {
                _tracks.Add(new TrackInfo(NativeAPI.TrackInfoList_at(nativeTracks, i)));
            }

            return true;
        }
    }
}
