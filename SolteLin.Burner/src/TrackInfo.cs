using System;
namespace SolteLin.Burner
{
    /// <summary>
	/// Retrieves information about a track on the disc or image.
	/// </summary>
	/// 
    public class TrackInfo
    {
        private short _sessionNumber;
        private short _trackNumber;
        private byte _ctl;
        private bool _fixedPacket;
        private bool _packet;
        private int _address;
        private bool _isData;
        private bool _isAudio;


        /// <summary>
        /// Session number that the track is identified on. 
        /// </summary>
        public short SessionNumber
        {
            get { return _sessionNumber; }
        }

        /// <summary>
        /// Track number identifying the track on the CD in the application buffer. 
        /// </summary>
        public short TrackNumber
        {
            get { return _trackNumber; }
        }

        /// <summary>
        /// CTL information (exists only for information retrieved from an image). 
        /// </summary>
        public byte CTL
        {
            get { return _ctl; }
        }

        /// <summary>
        /// true if the track is a fixed length multiple sector track; false otherwise. 
        /// </summary>
        public bool FixedPacket
        {
            get { return _fixedPacket; }
        }

        /// <summary>
        /// true if the track is of packet type; false otherwise. 
        /// </summary>
        public bool Packet
        {
            get { return _packet; }
        }

        /// <summary>
        /// Track start address. 
        /// </summary>
        public int Address
        {
            get { return _address; }
        }

        /// <summary>
        /// true if the track is a data track; false otherwise. 
        /// </summary>
        public bool IsData
        {
            get { return _isData; }
        }

        /// <summary>
        /// true if the track is an audio track; false otherwise. 
        /// </summary>
        public bool IsAudio
        {
            get { return _isAudio; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        ///
        /// <param name="nativeTrackInfo">Native TrackInfo object</param>
        /// 
        internal TrackInfo(IntPtr nativeTrackInfo)
        {
            // The result is ignored. A zero pointer leaves every field at its default, so numbers
            // read 0 and flags read false.
            CopyFromNative(nativeTrackInfo);
        }


        /// <summary>
        /// Copy data from native track info object
        /// </summary>
        /// 
        /// <param name="nativeTrackInfo">Native track info object</param>
        /// 
        /// <returns>Returns true if copy was successful.</returns>
        /// 
        private bool CopyFromNative(IntPtr nativeTrackInfo)
        {
            if (IntPtr.Zero == nativeTrackInfo)
                return false;

            // Session and track numbers are narrowed to short, keeping only the low 16 bits of the
            // native value.
            _sessionNumber = (short)NativeAPI.TrackInfo_sessionNumber(nativeTrackInfo);
            _trackNumber = (short)NativeAPI.TrackInfo_trackNumber(nativeTrackInfo);
            // CTL is copied as is; its doc says it carries meaning only for information read from
            // an image.
            _ctl = NativeAPI.TrackInfo_ctl(nativeTrackInfo);
            _fixedPacket = NativeAPI.TrackInfo_isFixedPacket(nativeTrackInfo);
            _packet = NativeAPI.TrackInfo_isPacketMode(nativeTrackInfo);
            // The address is cast to int; a native value outside the int range is truncated rather
            // than rejected.
            _address = (int)NativeAPI.TrackInfo_address(nativeTrackInfo);
            _isData = NativeAPI.TrackInfo_isData(nativeTrackInfo);
            _isAudio = NativeAPI.TrackInfo_isAudio(nativeTrackInfo);

            // Every property returns the value copied here, so later changes to the native object
            // are not seen.
            return true;
        }

    }
}
