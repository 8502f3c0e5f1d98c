/*
 * Groups the plus-format and minus-format media details read from one native DVD media record.
 * Both parts stay null when the record pointer is zero. Otherwise both are built even if a
 * sub-record pointer is zero, and that part then holds only its own empty defaults.
 */
using System;

namespace SolteLin.Burner
{
    public class DVDMediaInfo
    {
        public DVDPlusMediaInfo PlusInfo { get; private set; }
        public DVDMinusMediaInfo MinusInfo { get; private set; }

        internal DVDMediaInfo(System.IntPtr nativeDVDMediaInfo)
        {
            MinusInfo = null;
            PlusInfo = null;

            CopyFromNative(nativeDVDMediaInfo);
        }

        void CopyFromNative(IntPtr nativeDVDMediaInfo)
        {
            if (System.IntPtr.Zero == nativeDVDMediaInfo)
            {
                return;
            }

            IntPtr nativePlusInfo = NativeAPI.DVDMediaInfo_plusInfo(nativeDVDMediaInfo);
            PlusInfo = new DVDPlusMediaInfo(nativePlusInfo);

            IntPtr nativeMinusInfo = NativeAPI.DVDMediaInfo_minusInfo(nativeDVDMediaInfo);
            MinusInfo = new DVDMinusMediaInfo(nativeMinusInfo);
        }
    }
}
