/*
 * Holds a fixed snapshot of a drive's DVD capabilities as fifteen flags: eight for reading and
 * seven for writing, with no write flag for DVD-ROM. The internal constructor clears every flag
 * and then passes the native pointer to CopyFromNative, which overwrites each flag through its own
 * NativeAPI accessor. Setters are private, so the values never change after construction. A zero
 * pointer leaves every flag false.
 */
using System;

namespace SolteLin.Burner
{
    /// <summary>
    /// DVD read and write capabilities.
    /// </summary>
    public class DVDFeatures
    {
        public bool CanReadDVDMinusRW { get; private set; }
        public bool CanWriteDVDMinusRW { get; private set; }

        public bool CanReadDVDMinusR { get; private set; }
        public bool CanWriteDVDMinusR { get; private set; }

        public bool CanReadDVDROM { get; private set; }

        public bool CanReadDVDMinusRDL { get; private set; }
        public bool CanWriteDVDMinusRDL { get; private set; }

        public bool CanReadDVDPlusRW { get; private set; }
        public bool CanWriteDVDPlusRW { get; private set; }

        public bool CanReadDVDPlusR { get; private set; }
        public bool CanWriteDVDPlusR { get; private set; }

        public bool CanReadDVDPlusRDL { get; private set; }
        public bool CanWriteDVDPlusRDL { get; private set; }

        public bool CanReadDVDRam { get; private set; }
        public bool CanWriteDVDRam { get; private set; }

        /// <summary>
        /// Only library code can build this object, from a pointer to the native feature record.
        /// The pointer is read during construction and is not stored.
        /// </summary>
        internal DVDFeatures(System.IntPtr nativeDVDFeatures)
        {
            // These explicit defaults mean that a zero pointer, which makes CopyFromNative return
            // early, yields an object that reports no support at all.
            CanReadDVDMinusR = false;
            CanReadDVDMinusRDL = false;
            CanReadDVDMinusRW = false;
            CanReadDVDPlusR = false;
            CanReadDVDPlusRDL = false;
            CanReadDVDPlusRW = false;
            CanReadDVDRam = false;
            CanReadDVDROM = false;
            CanWriteDVDMinusR = false;
            CanWriteDVDMinusRDL = false;
            CanWriteDVDMinusRW = false;
            CanWriteDVDPlusR = false;
            CanWriteDVDPlusRDL = false;
            CanWriteDVDPlusRW = false;
            CanWriteDVDRam = false;

            CopyFromNative(nativeDVDFeatures);
        }

        void CopyFromNative(IntPtr nativeDVDFeatures)
        {
            // A zero pointer means there is no native record, so the false defaults set by the
            // constructor stay in place and the native accessors are never called.
            if (System.IntPtr.Zero == nativeDVDFeatures)
            {
                return;
            }

            // Each flag comes from its own native accessor, one call per property, so adding a
            // capability means adding both a property and a call here.
            CanReadDVDMinusR = NativeAPI.DVDFeatures_canReadDVDMinusR(nativeDVDFeatures);
            CanReadDVDMinusRDL = NativeAPI.DVDFeatures_canReadDVDMinusRDL(nativeDVDFeatures);
            CanReadDVDMinusRW = NativeAPI.DVDFeatures_canReadDVDMinusRW(nativeDVDFeatures);
            CanReadDVDPlusR = NativeAPI.DVDFeatures_canReadDVDPlusR(nativeDVDFeatures);
            CanReadDVDPlusRDL = NativeAPI.DVDFeatures_canReadDVDPlusRDL(nativeDVDFeatures);
            CanReadDVDPlusRW = NativeAPI.DVDFeatures_canReadDVDPlusRW(nativeDVDFeatures);
            CanReadDVDRam = NativeAPI.DVDFeatures_canReadDVDRam(nativeDVDFeatures);
            CanReadDVDROM = NativeAPI.DVDFeatures_canReadDVDRom(nativeDVDFeatures);
            CanWriteDVDMinusR = NativeAPI.DVDFeatures_canWriteDVDMinusR(nativeDVDFeatures);
            CanWriteDVDMinusRDL = NativeAPI.DVDFeatures_canWriteDVDMinusRDL(nativeDVDFeatures);
            CanWriteDVDMinusRW = NativeAPI.DVDFeatures_canWriteDVDMinusRW(nativeDVDFeatures);
            CanWriteDVDPlusR = NativeAPI.DVDFeatures_canWriteDVDPlusR(nativeDVDFeatures);
            CanWriteDVDPlusRDL = NativeAPI.DVDFeatures_canWriteDVDPlusRDL(nativeDVDFeatures);
            CanWriteDVDPlusRW = NativeAPI.DVDFeatures_canWriteDVDPlusRW(nativeDVDFeatures);
            CanWriteDVDRam = NativeAPI.DVDFeatures_canWriteDVDRam(nativeDVDFeatures);
        }
    }
}
