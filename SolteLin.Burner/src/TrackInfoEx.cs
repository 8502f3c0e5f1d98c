using System;
namespace SolteLin.Burner
{
    /// <summary>
	/// Retrieves information about a track or track interval on an optical disc.
	/// </summary>
	/// 
    public class TrackInfoEx
    {
        /// <summary>
        /// All fields are a snapshot taken once in the constructor; none are refreshed or written
        /// back to the native object.
        /// </summary>
        private short _sessionNumber;
        private short _trackNumber;
        private bool _fixedPacket;
        private bool _packet;
        private int _address;
        private bool _isData;
        private bool _isAudio;
        private int _packetSize;
        private int _recordedSize;
        private int _trackSize;
        private bool _blank;
        private bool _reserved;
        private byte _trackMode;
        private int _freeBlocks;
        private int _nextLayerJumpAddress;
        private int _lastLayerJumpAddress;
        private LayerJumpRecordingStatus _layerJumpRecordingStatus;
        private bool _isNWAValid;
        /// <summary>
        /// Meaningful only when _isNWAValid is true; check IsNWAValid before using
        /// NextWritableAddress.
        /// </summary>
        private int _nextWritableAddress;
        private bool _isLRAValid;
        /// <summary>
        /// Meaningful only when _isLRAValid is true; check IsLRAValid before using
        /// LastRecordedAddress.
        /// </summary>
        private int _lastRecordedAddress;

        /// <summary>
        /// Session number that the track is identified on. 
        /// </summary>
        public short SessionNumber
        {
            get { return _sessionNumber; }
        }

        /// <summary>
        /// Track number identifying the track. 
        /// </summary>
        public short TrackNumber
        {
            get { return _trackNumber; }
        }

        /// <summary>
        /// true if the track is a fixed length multiple sector track; false otherwise. 
        /// </summary>
        public bool IsFixedPacket
        {
            get { return _fixedPacket; }
        }

        /// <summary>
        /// true if the track is of packet type; false otherwise. 
        /// </summary>
        public bool IsPacket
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
        /// Size of the packets in a packet track. 
        /// </summary>
        public int PacketSize
        {
            get { return _packetSize; }
        }

        /// <summary>
        /// Number of recorded blocks in a track or track interval. 
        /// </summary>
        public int RecordedSize
        {
            get { return _recordedSize; }
        }

        /// <summary>
        /// Combined size of a track or track interval. 
        /// </summary>
        public int TrackSize
        {
            get { return _trackSize; }
        }

        /// <summary>
        /// true if the track is blank; false otherwise. 
        /// </summary>
        public bool IsBlank
        {
            get { return _blank; }
        }

        /// <summary>
        /// true if the track is a reserved track; false otherwise. 
        /// </summary>
        public bool IsReserved
        {
            get { return _reserved; }
        }

        /// <summary>
        /// Specifies the track mode type of a track or track interval. 
        /// </summary>
        public byte TrackMode
        {
            get { return _trackMode; }
        }

        /// <summary>
        /// Specifies the number of blocks available for writing before more blocks can be allocated. 
        /// </summary>
        public int FreeBlocks
        {
            get { return _freeBlocks; }
        }

        /// <summary>
        /// Specifies the next layer jump address value of an incomplete track interval. 
        /// </summary>
        public int NextLayerJumpAddress
        {
            get { return _nextLayerJumpAddress; }
        }

        /// <summary>
        /// Specifies the last layer jump address value of an incomplete track interval.
        /// </summary>
        public int LastLayerJumpAddress
        {
            get { return _lastLayerJumpAddress; }
        }

        /// <summary>
        /// Layer Jump status of an incomplete track interval. 
        /// </summary>
        public LayerJumpRecordingStatus LayerJumpRecordingStatus
        {
            get { return _layerJumpRecordingStatus; }
        }

        /// <summary>
        /// true is the next writable address value is valid; false otherwise. 
        /// </summary>
        public bool IsNWAValid
        {
            get { return _isNWAValid; }
        }

        /// <summary>
        /// Specifies the next writable address of an incomplete track interval. 
        /// </summary>
        public int NextWritableAddress
        {
            get { return _nextWritableAddress; }
        }

        /// <summary>
        /// true if the last recorded address is valid; false otherwise. 
        /// </summary>
        public bool IsLRAValid
        {
            get { return _isLRAValid; }
        }

        /// <summary>
        /// Specifies the last recorded address of an incomplete track interval. 
        /// </summary>
        public int LastRecordedAddress
        {
            get { return _lastRecordedAddress; }
        }


        /// <summary>
        /// Constructor
        /// </summary>
        ///
        /// <param name="nativeTrackInfoEx">Native TrackInfoEx object</param>
        /// 
        internal TrackInfoEx(IntPtr nativeTrackInfoEx)
        {
            // A zero pointer returns early. Numbers stay 0, flags stay false and
            // LayerJumpRecordingStatus keeps the enum's zero value.
            CopyFromNative(nativeTrackInfoEx);
        }


        /// <summary>
        /// Copy data from native track info object
        /// </summary>
        /// 
        /// <param name="nativeTrackInfoEx">Native track info object</param>
        /// 
        private void CopyFromNative(IntPtr nativeTrackInfoEx)
        {
            if (IntPtr.Zero == nativeTrackInfoEx)
                return;

            // Every field is filled in this one pass over the native object; nothing is read
            // lazily later, so the native object may go away after construction.
            _address = NativeAPI.TrackInfoEx_address(nativeTrackInfoEx);
            _blank = NativeAPI.TrackInfoEx_isBlank(nativeTrackInfoEx);
            _fixedPacket = NativeAPI.TrackInfoEx_isFixedPacket(nativeTrackInfoEx);
            // Block counts and sizes are cast to int. The cast is unchecked, so a native value
            // outside the int range is truncated rather than rejected.
            _freeBlocks = (int)NativeAPI.TrackInfoEx_freeBlocks(nativeTrackInfoEx);
            _isAudio = NativeAPI.TrackInfoEx_isAudio(nativeTrackInfoEx);
            _isData = NativeAPI.TrackInfoEx_isData(nativeTrackInfoEx);
            _isLRAValid = NativeAPI.TrackInfoEx_isLRAValid(nativeTrackInfoEx);
            _isNWAValid = NativeAPI.TrackInfoEx_isNWAValid(nativeTrackInfoEx);
            _lastLayerJumpAddress = NativeAPI.TrackInfoEx_lastLayerJumpAddress(nativeTrackInfoEx);
            _lastRecordedAddress = NativeAPI.TrackInfoEx_lastRecordedAddress(nativeTrackInfoEx);
            _layerJumpRecordingStatus = NativeAPI.TrackInfoEx_layerJumpRecordingStatus(nativeTrackInfoEx);
            _nextLayerJumpAddress = NativeAPI.TrackInfoEx_nextLayerJumpAddress(nativeTrackInfoEx);
            _nextWritableAddress = NativeAPI.TrackInfoEx_nextWritableAddress(nativeTrackInfoEx);
            _packet = NativeAPI.TrackInfoEx_isPacket(nativeTrackInfoEx);
            _packetSize = (int)NativeAPI.TrackInfoEx_packetSize(nativeTrackInfoEx);
            _recordedSize = (int)NativeAPI.TrackInfoEx_recordedSize(nativeTrackInfoEx);
            _reserved = NativeAPI.TrackInfoEx_isReserved(nativeTrackInfoEx);
            // Session and track numbers are narrowed to short, keeping only the low 16 bits.
            _sessionNumber = (short)NativeAPI.TrackInfoEx_sessionNumber(nativeTrackInfoEx);
            _trackMode = NativeAPI.TrackInfoEx_trackMode(nativeTrackInfoEx);
            _trackNumber = (short)NativeAPI.TrackInfoEx_trackNumber(nativeTrackInfoEx);
            _trackSize = (int)NativeAPI.TrackInfoEx_trackSize(nativeTrackInfoEx);
        }
    }
}
