/*
 * Copies a Blu-ray disc's manufacturer ID, media type ID and product revision from a native object
 * into read-only properties, keeping empty strings and 0 when the native pointer is Zero.
 */
using System;

namespace SolteLin.Burner
{
    public class BDMediaInfo
    {
        public string ManufacturerID { get; private set; }
        
        public string MediaTypeID { get; private set; }

        public int ProductRevision { get; private set; }

        /// <summary>
        /// Defaults are set first so a Zero pointer still leaves non-null strings.
        /// </summary>
        internal BDMediaInfo(IntPtr nativeBDMediaInfo)
        {
            ManufacturerID = String.Empty;
            MediaTypeID = String.Empty;
            ProductRevision = 0;
            
            CopyFromNative(nativeBDMediaInfo);
        }


        private void CopyFromNative(IntPtr nativeBDMediaInfo)
        {
            if (IntPtr.Zero == nativeBDMediaInfo)
            {
                return;
            }

            ManufacturerID = NativeAPI.BDMediaInfo_manufacturerIDString(nativeBDMediaInfo);
            MediaTypeID = NativeAPI.BDMediaInfo_mediaTypeIDString(nativeBDMediaInfo);
            ProductRevision = NativeAPI.BDMediaInfo_productRevision(nativeBDMediaInfo);
        }
    }
}
