/*
 * Holds one raw table-of-contents entry as eleven independent byte properties and copies them
 * field by field between a native entry and managed code through NativeAPI getters and setters.
 * The internal constructor fills an entry from a native list. An entry built by a caller starts
 * from the public constructor and reaches native code through CopyToNative.
 */
using System;

namespace SolteLin.Burner
{
    /// <summary>
    /// An entry of the raw CD table of contents (a track or an A0/A1/A2/B0/C0 point).
    /// </summary>
    /// <remarks>
    /// Used with <see cref="RawToc"/> and with <see cref="CDSession.SetRawPoint"/>.
    /// </remarks>
    public class RawTocTrack
    {
        /// <summary>
        /// Leaves every property at zero, so a caller sets the fields it needs before CopyToNative
        /// writes them out.
        /// </summary>
        public RawTocTrack()
        {
        }

        /// <summary>
        /// The result of CopyFromNative is dropped, so a zero pointer yields an entry with all
        /// properties zero.
        /// </summary>
        internal RawTocTrack(IntPtr nativeRawTocTrack)
        {
            CopyFromNative(nativeRawTocTrack);
        }

        public byte SessionNumber { get; set; }
        public byte Adr { get; set; }
        public byte Control { get; set; }
        public byte Tno { get; set; }
        public byte Point { get; set; }
        /// <summary>
        /// None of the properties is range-checked; each byte goes to or from native code as is.
        /// </summary>
        public byte Min { get; set; }
        public byte Sec { get; set; }
        public byte Frame { get; set; }
        public byte PMin { get; set; }
        public byte PSec { get; set; }
        public byte PFrame { get; set; }

        /// <summary>
        /// Overwrites all eleven properties from the native entry; on a zero pointer it returns
        /// false and leaves the current values untouched.
        /// </summary>
        internal bool CopyFromNative(IntPtr nativeRawTocTrack)
        {
            if (IntPtr.Zero == nativeRawTocTrack)
            {
                return false;
            }

            SessionNumber = NativeAPI.RawTocTrack_sessionNumber(nativeRawTocTrack);
            Adr = NativeAPI.RawTocTrack_adr(nativeRawTocTrack);
            Control = NativeAPI.RawTocTrack_control(nativeRawTocTrack);
            Tno = NativeAPI.RawTocTrack_tno(nativeRawTocTrack);
            Point = NativeAPI.RawTocTrack_point(nativeRawTocTrack);
            Min = NativeAPI.RawTocTrack_min(nativeRawTocTrack);
            Sec = NativeAPI.RawTocTrack_sec(nativeRawTocTrack);
            Frame = NativeAPI.RawTocTrack_frame(nativeRawTocTrack);
            PMin = NativeAPI.RawTocTrack_pMin(nativeRawTocTrack);
            PSec = NativeAPI.RawTocTrack_pSec(nativeRawTocTrack);
            PFrame = NativeAPI.RawTocTrack_pFrame(nativeRawTocTrack);
            return true;
        }

        /// <summary>
        /// Writes the properties in the same order they are read; on a zero pointer nothing is
        /// written and false comes back.
        /// </summary>
        internal bool CopyToNative(IntPtr nativeRawTocTrack)
        {
            if (IntPtr.Zero == nativeRawTocTrack)
            {
                return false;
            }

            NativeAPI.RawTocTrack_setSessionNumber(nativeRawTocTrack, SessionNumber);
            NativeAPI.RawTocTrack_setAdr(nativeRawTocTrack, Adr);
            NativeAPI.RawTocTrack_setControl(nativeRawTocTrack, Control);
            NativeAPI.RawTocTrack_setTno(nativeRawTocTrack, Tno);
            NativeAPI.RawTocTrack_setPoint(nativeRawTocTrack, Point);
            NativeAPI.RawTocTrack_setMin(nativeRawTocTrack, Min);
            NativeAPI.RawTocTrack_setSec(nativeRawTocTrack, Sec);
            NativeAPI.RawTocTrack_setFrame(nativeRawTocTrack, Frame);
            NativeAPI.RawTocTrack_setPMin(nativeRawTocTrack, PMin);
            NativeAPI.RawTocTrack_setPSec(nativeRawTocTrack, PSec);
            NativeAPI.RawTocTrack_setPFrame(nativeRawTocTrack, PFrame);
            return true;
        }
    }
}
