namespace SolteLin.AVBlocks
{
    using System;

    public static class Library
    {
        /// <summary>
        /// Initializes AVBlocks. Must be called before you can use any of the AVBlocks components
        /// </summary>
        public static bool Initialize()
        {
            return Native.AVBlocksInitialize();
        }

        /// <summary>
        /// Uninitializes AVBlocks. Must be called before exiting your application
        /// </summary>
        public static void Shutdown()
        {
            Native.AVBlocksShutdown();
        }

        /// <summary>
        /// Sets a license key. All AVBlocks features are available in trial mode but there is a 60 second limit on processing media samples
        /// 
        /// See <see cref="Library.LicenseStatus"/>
        /// </summary>
        public static LicenseStatusFlags SetLicense(String license)
        {
            // The key goes to native code as UTF-8 bytes. The integer result is mapped by
            // Util.LicenseStatus, which is the same mapping the LicenseStatus property uses.
            return Util.LicenseStatus(Native.AVBlocksSetLicense(Util.GetUtf8BytesFromString(license)));
        }

        /// <summary>
        /// Gets the status of the license key. See <see cref="LicenseStatusFlags"/> for list and description of all return codes.
        /// </summary>
        public static LicenseStatusFlags LicenseStatus
        {
            get { return Util.LicenseStatus(Native.AVBlocksLicenseStatus()); }
        }

        /// <summary>
        /// Check what features are licensed.
        /// </summary>
        public static bool IsLicensed(String product, String feature)
        {
            return Native.AVBlocksIsLicensed(Util.GetUtf8BytesFromString(product), Util.GetUtf8BytesFromString(feature));
        }

        public static System.String Description
        {
            get
            {
                string coreDesc = Native.AVBlocksGetDescriptionString();

                String coreType = "CLR2";
                
                // With versions 2, 5 and 0 this gives "AVBlocks.NET 2.5.0 CLR2, core: " followed
                // by the native description. Every read makes four native calls.
                return String.Format("AVBlocks.NET {0}.{1}.{2} {3}, core: {4}",
                    MajorVersion, MinorVersion, PatchVersion, coreType, coreDesc);

            }
        }
        public static int MajorVersion { get { return Native.AVBlocksGetMajorVersion(); } }
        public static int MinorVersion { get { return Native.AVBlocksGetMinorVersion(); } }
        public static int PatchVersion { get { return Native.AVBlocksGetPatchVersion(); } }
    }
}
