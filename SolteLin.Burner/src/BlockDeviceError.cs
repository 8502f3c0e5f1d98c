namespace SolteLin.Burner
{
    /// <summary>
    /// Specifies BlockDevice error codes
    /// </summary>
    public enum BlockDeviceError
    {
        /// <summary>
        /// Start of the class specific error codes.
        /// </summary>
        Start = 0x05000000,

        /// <summary>
        /// End of the class specific error codes.
        /// </summary>
        End = 0x05FFFFFF,

        /// <summary>
        /// Success.
        /// </summary>
        Success = 0x00000000,

        /// <summary>
        /// Internal error.
        /// </summary>
        InternalError = 0x00000002,

        /// <summary>
        /// Device object is invalid.
        /// </summary>
        DeviceNotSet = 0x05000002,

        /// <summary>
        /// Medium not present.
        /// </summary>
        MediumNotPresent = 0x05000003,

        /// <summary>
        /// Invalid method parameters.
        /// </summary>
        InvalidParameters = 0x05000004,

        /// <summary>
        /// Invalid block size.
        /// </summary>
        InvalidBlockSize = 0x05000005,

        /// <summary>
        /// Command sequence error. 
        /// </summary>
        CommandSequence = 0x05000006,

        /// <summary>
        /// Incompatible media.
        /// </summary>
        IncompatibleMedia = 0x05000007,

        /// <summary>
        /// Invalid width of text field, too long or too short, or otherwise invalid in given context.
        /// </summary>
        InvalidFilenameLength = 0x05000008,

        /// <summary>
        /// Invalid data source data or otherwise invalid for given operation.
        /// </summary>
        InvalidDataSource = 0x05000009
    }
}
