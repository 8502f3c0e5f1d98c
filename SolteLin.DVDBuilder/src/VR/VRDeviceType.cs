namespace SolteLin.DVDBuilder.VR
{
    // Lists the device types.
    public enum VRDeviceType
    {
        /// FIle system device
        FileSystem = 1,
        
        /// Optical disc device
        OpticalDisc = 2
    }
}
