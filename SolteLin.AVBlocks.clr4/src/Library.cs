using System.Security;

namespace SolteLin.AVBlocks
{
    /// <summary>
    /// Provides global AVBlocks Methods for application to initialize/set property/get status of AVBlocks library. 
    /// </summary>
    public static class Library
    {
        /// <summary>
        /// Initializes the AVBlocks library and performs necessary one-time operations .
        /// 
        /// Each invocation of this method needs to be paired with a Library.Shutdown() call.
        /// </summary>
        /// <returns>true if successful, false otherwise</returns>
        public static bool Initialize()
        {
            // Returns the native result. Each call must be matched by a Shutdown call.
            return Native.AVBlocksInitialize();
        }

        /// <summary>
        /// Uninitializes the AVBlocks library. This method will perform one-time cleanup operations as needed.
        /// 
        /// A successful invocation of Library.Initialize() needs to be paired with a
        /// Library.Shutdown() call.
        /// </summary>
        public static void Shutdown()
        {
            Native.AVBlocksShutdown();
        }

        /// <summary>
        /// Pass License to AVBlocks Library
        /// </summary>
        /// <returns>License Status</returns>
        public static LicenseStatusFlags SetLicense(string license)
        {
            // The license text is passed to the native layer as UTF-8 bytes. The native status
            // code is mapped to LicenseStatusFlags by Util.LicenseStatus.
            return Util.LicenseStatus(Native.AVBlocksSetLicense(Util.GetUtf8BytesFromString(license)));
        }

        /// <summary>
        /// Get the License Status of AVBlocks Library
        /// </summary>
        public static LicenseStatusFlags LicenseStatus
        {
            get
            {
                // Queried from the native library on every read; nothing is cached.
                return Util.LicenseStatus(Native.AVBlocksLicenseStatus());
            }
        }

        /// <summary>
        /// Checks if the specified product or feature is licensed
        /// </summary>
        /// <param name="product">product string</param>
        /// <param name="feature">feature string</param>
        /// <returns>true if licensed, false otherwise</returns>
        public static bool IsLicensed(string product, string feature)
        {
            // Both strings are UTF-8 encoded before the native call.
            return Native.AVBlocksIsLicensed(Util.GetUtf8BytesFromString(product), Util.GetUtf8BytesFromString(feature));
        }

        /// <summary>
        /// Get AVBlocks Library Description
        /// </summary>
        public static string Description
        {
            get
            {
                // The three version numbers are fetched again on each read. If they were 1, 2 and
                // 3, the text would begin "AVBlocks.NET 1.2.3 CLR4, core: ".
                var core = Native.AVBlocksGetDescriptionString();
                string id = "CLR4";
                return string.Format("AVBlocks.NET {0}.{1}.{2} {3}, core: {4}",
                    MajorVersion, MinorVersion, PatchVersion, id, core);
            }
        }

        public static int MajorVersion { get { return Native.AVBlocksGetMajorVersion(); } }
        public static int MinorVersion { get { return Native.AVBlocksGetMinorVersion(); } }
        public static int PatchVersion { get { return Native.AVBlocksGetPatchVersion(); } }

        /// <summary>
        /// Config class for global switch and setting
        /// </summary>
        public static class Config
        {
            /// <summary>
            /// Hardware config that manage global enable switch of Hardware features
            /// They effect all subsequently loaded video codecs.
            /// Disable a feature before Initialize() to prevent
            /// a specific video codec from being loaded. Disabling 
            /// a feature at some point after calling Initialize()
            /// will ensure that the codec(s) won't be loaded again.
            /// </summary>
            public static class Hardware
            {
                /// <summary>
                /// Enable/Disable Intel QuickSync Codecs
                /// </summary>
                public static bool IntelMedia
                {
                    // These properties read and write global native state directly. Changes apply
                    // only to codecs loaded after the change.
                    get { return
                        Native.HwConfigIntelMedia();
                    }
                    set { 
                        Native.HwConfigSetIntelMedia(value);
                    }
                }

                /// <summary>
                /// Enable/Disable NVIDIA NVENC Codecs
                /// </summary>
                public static bool Nvenc
                {
                    get
                    {
                        return
                            Native.HwConfigNvenc();
                    }
                    set
                    {
                        Native.HwConfigSetNvenc(value);
                    }
                }

                /// <summary>
                /// Enable/Disable AMD VCE Codecs through OpenVideo API
                /// </summary>
                public static bool AmdOpenVideo
                {
                    get
                    {
                        return
                            Native.HwConfigAmdOpenVideo();
                    }
                    set
                    {
                        Native.HwConfigSetAmdOpenVideo(value);
                    }
                }

                /// <summary>
                /// Enable/Disable AMD VCE Codecs through MFT API
                /// </summary>
                public static bool AmdMft
                {
                    get
                    {
                        return
                            Native.HwConfigAmdMft();
                    }
                    set
                    {
                        Native.HwConfigSetAmdMft(value);
                    }
                }

                /// <summary>
                /// Hardware config reset to default
                /// </summary>
                public static void ResetDefault()
                {
                    // Returns every hardware switch to the native defaults, including those set
                    // through the properties above.
                    Native.HwConfigResetDefault();
                }
            }
        }
    }
}
