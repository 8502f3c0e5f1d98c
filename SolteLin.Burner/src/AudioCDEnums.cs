using System;

namespace SolteLin.Burner
{
    #region AudioCDStatus enum

    /// <summary>
    /// Specifies the status of an AudioCD operation.
    /// </summary>
    /// 
    public enum AudioCDStatus
    {
        /// <summary>
        /// Initializing.
        /// </summary>
        Initializing = 0,

        /// <summary>
        /// Initializing the device.
        /// </summary>
        InitializingDevice = 2,

        /// <summary>
        /// Decoding the audio.
        /// </summary>
        DecodingAudio = 3,

        /// <summary>
        /// Writing.
        /// </summary>
        Writing = 4,

        /// <summary>
        /// Writing the lead-out.
        /// </summary>
        WritingLeadOut = 5,

        /// <summary>
        /// Reading.
        /// </summary>
        Reading = 6,
    }
    #endregion


    #region AudioDecodingMethod enum

    /// <summary>
    /// Specifies how the operating system creates memory for the data that corresponds to
    /// track. Used with the AudioCD::AddTrack method.
    /// </summary>
    /// 
    public enum AudioDecodingMethod
    {
        /// <summary>
        /// The operating system allocates virtual memory for the data
        /// that corresponds to the track.
        /// </summary>
        Memory,

        /// <summary>
        /// A copy of the track is placed in a temporary file.
        /// </summary>
        TempFile,
    }
    #endregion

 
    #region AudioStorageType enum

    /// <summary>
    /// Describes the way how memory for a track added to a disc is to be allocated by API.
    /// </summary>
    /// 
    public enum AudioStorageType
    {
        /// <summary>
        /// Create a temporary file to store the decoded audio.
        /// </summary>
        File,
        /// <summary>
        /// Store the decoded audio in memory.
        /// </summary>
        Stream,
    }
    #endregion
}
