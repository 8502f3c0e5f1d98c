using System;

namespace SolteLin.Burner
{
    /// <summary>
    /// Basic information about the sessions of the disc.
    /// </summary>
    public class SessionInfo
    {
        private short _firstSession;
        private short _lastSession;
        private short _firstTrackInLastSession;
        private int _lastSessionStartAddress;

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
        /// Number of the first track in the last complete session.
        /// </summary>
        public short FirstTrackInLastSession
        {
            get { return _firstTrackInLastSession; }
        }

        /// <summary>
        /// Start address of the first track in the last complete session.
        /// </summary>
        public int LastSessionStartAddress
        {
            get { return _lastSessionStartAddress; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nativeSessionInfo">Native SessionInfo object</param>
        internal SessionInfo(IntPtr nativeSessionInfo)
        {
            CopyFromNative(nativeSessionInfo);
        }

        /// <summary>
        /// The constructor ignores the result; for a zero handle every field stays 0, so session
        /// numbers and the start address read as 0.
        /// </summary>
        private bool CopyFromNative(IntPtr nativeSessionInfo)
        {
            if (IntPtr.Zero == nativeSessionInfo)
                return false;

            // Session and track numbers are cast to short; values outside the short range do not
            // survive the cast.
            _firstSession = (short)NativeAPI.SessionInfo_firstSession(nativeSessionInfo);
            _lastSession = (short)NativeAPI.SessionInfo_lastSession(nativeSessionInfo);
            _firstTrackInLastSession = (short)NativeAPI.SessionInfo_firstTrackInLastSession(nativeSessionInfo);
            // The start address stays an int and is not narrowed.
            _lastSessionStartAddress = NativeAPI.SessionInfo_lastSessionStartAddress(nativeSessionInfo);

            return true;
        }
    }
}
