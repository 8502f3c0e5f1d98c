using System;

namespace SolteLin.Burner
{
    /// <summary>
    /// Q sub-channel of a CD block: current position, media catalog number or ISRC.
    /// </summary>
    public class QSubChannel
    {
        private QSubChannelFormat _format;
        private byte _control;
        private int _trackNumber;
        private int _indexNumber;
        private int _relativeAddress;
        private int _absoluteAddress;
        private string _mcn;
        private string _isrc;

        /// <summary>
        /// What the Q sub-channel carries (position, MCN or ISRC).
        /// </summary>
        public QSubChannelFormat Format
        {
            get { return _format; }
        }

        /// <summary>
        /// Control field (track attributes).
        /// </summary>
        public byte Control
        {
            get { return _control; }
        }

        /// <summary>
        /// Track number (position format).
        /// </summary>
        public int TrackNumber
        {
            get { return _trackNumber; }
        }

        /// <summary>
        /// Index number (position format).
        /// </summary>
        public int IndexNumber
        {
            get { return _indexNumber; }
        }

        /// <summary>
        /// Address relative to the start of the track (position format).
        /// </summary>
        public int RelativeAddress
        {
            get { return _relativeAddress; }
        }

        /// <summary>
        /// Absolute address on the disc (position format).
        /// </summary>
        public int AbsoluteAddress
        {
            get { return _absoluteAddress; }
        }

        /// <summary>
        /// Media catalog number (MCN format).
        /// </summary>
        public string Mcn
        {
            get { return _mcn; }
        }

        /// <summary>
        /// International Standard Recording Code (ISRC format).
        /// </summary>
        public string Isrc
        {
            get { return _isrc; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nativeQSubChannel">Native QSubChannel object</param>
        internal QSubChannel(IntPtr nativeQSubChannel)
        {
            // The result of CopyFromNative is ignored, so a zero handle gives an object with zero
            // numbers, null strings and the default format.
            CopyFromNative(nativeQSubChannel);
        }

        /// <summary>
        /// Copies every value once and keeps no handle, so later native changes never show here.
        /// Returns false only for a zero handle.
        /// </summary>
        private bool CopyFromNative(IntPtr nativeQSubChannel)
        {
            if (IntPtr.Zero == nativeQSubChannel)
                return false;

            // All fields are read whatever the format; check Format before relying on the
            // position, MCN or ISRC values.
            _format = NativeAPI.QSubChannel_format(nativeQSubChannel);
            _control = NativeAPI.QSubChannel_control(nativeQSubChannel);
            _trackNumber = NativeAPI.QSubChannel_trackNumber(nativeQSubChannel);
            _indexNumber = NativeAPI.QSubChannel_indexNumber(nativeQSubChannel);
            _relativeAddress = NativeAPI.QSubChannel_relativeAddress(nativeQSubChannel);
            _absoluteAddress = NativeAPI.QSubChannel_absoluteAddress(nativeQSubChannel);
            _mcn = NativeAPI.QSubChannel_mcnString(nativeQSubChannel);
            _isrc = NativeAPI.QSubChannel_isrcString(nativeQSubChannel);

            return true;
        }
    }
}
