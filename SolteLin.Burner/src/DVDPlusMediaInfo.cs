/*
 * Copies the plus-format manufacturer ID, media type ID and product revision from a native record
 * once, at construction. With a zero pointer it keeps empty strings and a revision of 0. The
 * private setters keep the values fixed afterwards.
 */
using System;

namespace SolteLin.Burner
{
    public class DVDPlusMediaInfo
    {
        public string ManufacturerID { get; private set; }
        public string MediaTypeID { get; private set; }
        public int ProductRevision { get; private set; }

        internal DVDPlusMediaInfo(IntPtr nativeDVDPlusMediaInfo)
        {
            ManufacturerID = string.Empty;
            MediaTypeID = string.Empty;
            ProductRevision = 0;

            CopyFromNative(nativeDVDPlusMediaInfo);
        }

        void CopyFromNative(IntPtr nativeDVDPluMediaInfo)
        {
            // A zero pointer skips all three native accessors, so the empty defaults from the
            // constructor remain.
            if (System.IntPtr.Zero == nativeDVDPluMediaInfo)
            {
                return;
            }
            ManufacturerID = NativeAPI.DVDPlusMediaInfo_manufacturerIDString(nativeDVDPluMediaInfo);
            MediaTypeID = NativeAPI.DVDPlusMediaInfo_mediaTypeIDString(nativeDVDPluMediaInfo);
            ProductRevision = NativeAPI.DVDPlusMediaInfo_productRevision(nativeDVDPluMediaInfo);
        }
    }
}
