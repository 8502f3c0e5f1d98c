/*
 * Collects copy-protection flags plus BDInfo and DVD media details, all read from one native media
 * record. With a zero pointer both flags stay false and both detail objects stay null.
 */
using System;

namespace SolteLin.Burner
{
    public class MediaInfo
    {
        public bool DvdCssCppm { get; private set; }
        public bool DvdCprm { get; private set; }
        public DVDMediaInfo DVDInfo { get; private set; }
        public BDMediaInfo BDInfo { get; private set; }

        internal MediaInfo(System.IntPtr nativeMediaInfo)
        {
            DvdCssCppm = false;
            DvdCprm = false;
            BDInfo = null;
            DVDInfo = null;

            CopyFromNative(nativeMediaInfo);
        }

        void CopyFromNative(IntPtr nativeMediaInfo)
        {
            if (System.IntPtr.Zero == nativeMediaInfo)
            {
                return;
            }

            // Once the record exists, BDInfo and DVDInfo are always constructed, so they are
            // non-null even if a sub-record pointer is zero. In that case DVDMediaInfo leaves its
            // own parts null.
            IntPtr nativeBDInfo = NativeAPI.MediaInfo_bdInfo(nativeMediaInfo);
            BDInfo = new BDMediaInfo(nativeBDInfo);

            IntPtr nativeDVDInfo = NativeAPI.MediaInfo_dvdInfo(nativeMediaInfo);
            DVDInfo = new DVDMediaInfo(nativeDVDInfo);

            DvdCprm = NativeAPI.MediaInfo_isDVDCprm(nativeMediaInfo);
            DvdCssCppm = NativeAPI.MediaInfo_isDVDCssCppm(nativeMediaInfo);
        }
    }
}
