namespace SolteLin.DVDBuilder.VR
{
    // Lists the device error codes
    public enum VRDeviceError
    {
        /// Succeeded
        Success = 0x0000,

        /// Invalid media type
        IncompatibleMedia = 0x0801,

        /// The desired media is not present
        MediaNotPresent = 0x0802,

        /// There is file system problem in the device
        FileSystemError = 0x0803,
        
        /// Device has not been initialized
        NotInitialized = 0x0804,

        /// free space of media left is lack to write data
        OutOfFreeSpace = 0x0805
    }
}
