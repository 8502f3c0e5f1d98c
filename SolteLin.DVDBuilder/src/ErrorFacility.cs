namespace SolteLin.DVDBuilder
{
    // Unit error was generated in
    public enum ErrorFacility
    {
        /// Success
        Success = 0,

        /// Natively within Visual C/C++, System Call 
        SystemWindows = 0x0001,

        /// Natively within Mac OS X, OSStatus result code 
        SystemMacOSStatus = 0x0002,

        /// Natively within Mac OS X, Mach result code
        SystemMacMach = 0x0003,

        /// Natively within a Posix based environment such as GCC, System Call 
        SystemPosix = 0x0004,

        /// Video Recorder facility
        VideoRecorder = 500,

        /// Video Recorder device plugin facility
        VRDevicePlugin = 501,

        /// Video Recorder device facility
        VRDevice = 502,

        /// PBEngine facility
        PBEngine = 503,

        /// DVDBuilder facility
        DVDBuilder = 504,

        /// Subpicture Encoder facility
        SubpictureEncoder = 505
    }
}
