/*
 * Reads a media class and version pair from a native Blu-ray version entry; a Zero pointer leaves
 * both at 0.
 */
using System;

namespace SolteLin.Burner
{
    public class BDVersion
    {
        public int MediaClass { get; private set; }

        public int MediaVersion { get; private set; }
        
        internal BDVersion(IntPtr nativeBDVersion)
        {
            CopyFromNative(nativeBDVersion);
        }

        private void CopyFromNative(IntPtr nativeBDVersion)
        {
            // Zero keeps the int defaults.
            if (IntPtr.Zero == nativeBDVersion)
            {
                return;
            }

            MediaClass = NativeAPI.BDVersion_mediaClass(nativeBDVersion);
            MediaVersion = NativeAPI.BDVersion_mediaVersion(nativeBDVersion);
        }
    }
}
