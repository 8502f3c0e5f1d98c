namespace SolteLin.DVDBuilder.VR
{
    // Lists the Video Recorder error codes.
    public enum VideoRecorderError
    {
        /// Succeeded
        Success = 0x0000,

        /// Internal error
        InternalError = 0x0001,

        /// Invalid project structure
        InvalidStructure = 0x0901,

        /// Recording not started
        RecordingNotStarted = 0x0902,

        /// Recording already started
        RecordingAlreadyStarted = 0x0903,

        /// Multiplexer error
        MultiplexerError = 0x0904,

        /// Invalid number of encoded video streams
        InvalidVideoStreamCount = 0x0905,

        /// Invalid video encoding format
        InvalidVideoCodec = 0x0906,

        /// Invalid aspect ratio
        InvalidVideoAspectRatio = 0x0907,

        /// Invalid resolution
        InvalidVideoResolution = 0x0908,

        /// Invalid video frame rate
        InvalidVideoFrameRate = 0x0909,

        /// Invalid number of encoded audio streams
        InvalidAudioStreamCount = 0x090A,

        /// Invalid sampling frequency
        InvalidAudioSamplingFrequency = 0x090B,

        /// Invalid audio encoding format
        InvalidAudioCodec = 0x090C,

        /// Invalid audio bitrate
        InvalidAudioBitrate = 0x090D,

        /// Encounters writer error
        DeviceError = 0x090E,
        
        /// Must specify the device when there are more than one devices
        DeviceNotSet = 0x090F,

        /// Cannot start asynchronous write because the system buffer is full
        StartAsyncBufferFull = 0x0910,

        /// Device index is invalid
        InvalidDeviceIndex = 0x0911
    }
}
