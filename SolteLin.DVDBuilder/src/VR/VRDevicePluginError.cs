namespace SolteLin.DVDBuilder.VR
{
    // Lists the device plugin error codes
    public enum VRDevicePluginError
    {
        /// Succeeded
        Success = 0x0000,

        /// Operation not supported
        NotSupported = 0x0701
    }
}
