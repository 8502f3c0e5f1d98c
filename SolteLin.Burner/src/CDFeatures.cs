/*
 * Turns a native CD capability object into sixteen boolean properties that can only be set inside
 * the class. Construction clears all flags to false and then reads each one through its own native
 * query, so a Zero pointer yields a device that reports no capabilities. Nothing refreshes the
 * values after construction.
 */
using System;

namespace SolteLin.Burner
{
    /// <summary>
    ///  CDFeatures stores the read and write capability of a given device.  These features
    ///  are determined by SolteLin Burner at the time of device enumeration and features are
    ///  not re-enumerated at the command of the user.  This means that devices that are
    ///  powered up after the application has started are not detected in device listings 
    ///  or devices that have been powered off.
    /// </summary>
    public class CDFeatures
    {
        #region IO Capability Members
        public bool CanReadCDROM { get; private set; }
        public bool CanReadCDR { get; private set; }
        public bool CanReadCDRW { get; private set; }
        public bool CanReadCDText { get; private set; }
        public bool CanReadRawRW { get; private set; }
        public bool CanReadPackedRW { get; private set; }
        public bool CanWriteCDR { get; private set; }
        public bool CanWriteCDRW { get; private set; }
        public bool CanTestWrite { get; private set; }
        public bool CanWriteTao { get; private set; }
        public bool CanWritePacket { get; private set; }
        public bool CanWriteSao { get; private set; }
        public bool CanWriteRawDao { get; private set; }
        public bool CanWriteRawDaoWithPQ { get; private set; }
        public bool CanWriteRawDaoWithPW { get; private set; }
        public bool CanWriteRawDaoWithRawPW { get; private set; }

        #endregion

        /// <summary>
        /// Clear runs before the copy so every flag has a defined false value even when the copy
        /// returns early.
        /// </summary>
        internal CDFeatures(IntPtr nativeCDFeatures)
        {
            Clear();

            CopyFromNative(nativeCDFeatures);
        }

        /// <summary>
        /// Each property is read from the native query of the matching name. The order here differs
        /// from the declaration order, so when adding a capability check that it appears both here
        /// and in Clear.
        /// </summary>
        private void CopyFromNative(IntPtr nativeCDFeatures)
        {
            if (IntPtr.Zero == nativeCDFeatures)
            {
                return; // leaving all features unset
            }

            CanReadCDR = NativeAPI.CDFeatures_canReadCDR(nativeCDFeatures);
            CanReadCDROM = NativeAPI.CDFeatures_canReadCDRom(nativeCDFeatures);
            CanReadCDRW = NativeAPI.CDFeatures_canReadCDRW(nativeCDFeatures);
            CanReadCDText = NativeAPI.CDFeatures_canReadCDText(nativeCDFeatures);
            CanReadPackedRW = NativeAPI.CDFeatures_canReadPackedRWChannel(nativeCDFeatures);
            CanReadRawRW = NativeAPI.CDFeatures_canReadRawRWChannel(nativeCDFeatures);
            CanTestWrite = NativeAPI.CDFeatures_canTestWrite(nativeCDFeatures);
            CanWriteCDR = NativeAPI.CDFeatures_canWriteCDR(nativeCDFeatures);
            CanWriteCDRW = NativeAPI.CDFeatures_canWriteCDRW(nativeCDFeatures);
            CanWritePacket = NativeAPI.CDFeatures_canWritePacket(nativeCDFeatures);
            CanWriteRawDao = NativeAPI.CDFeatures_canWriteRawDao(nativeCDFeatures);
            CanWriteRawDaoWithPQ = NativeAPI.CDFeatures_canWriteRawDaoWithPQ(nativeCDFeatures);
            CanWriteRawDaoWithPW = NativeAPI.CDFeatures_canWriteRawDaoWithPW(nativeCDFeatures);
            CanWriteRawDaoWithRawPW = NativeAPI.CDFeatures_canWriteRawDaoWithRawPW(nativeCDFeatures);
            CanWriteSao = NativeAPI.CDFeatures_canWriteSao(nativeCDFeatures);
            CanWriteTao = NativeAPI.CDFeatures_canWriteTao(nativeCDFeatures);
        }

        /// <summary>
        /// Keep this list in step with the properties and CopyFromNative; a flag missing here would
        /// not be reset to false.
        /// </summary>
        private void Clear()
        {
            CanReadCDR = false;
            CanReadCDROM = false;
            CanReadCDRW = false;
            CanReadCDText = false;
            CanReadPackedRW = false;
            CanReadRawRW = false;
            CanTestWrite = false;
            CanWriteCDR = false;
            CanWriteCDRW = false;
            CanWritePacket = false;
            CanWriteRawDao = false;
            CanWriteRawDaoWithPQ = false;
            CanWriteRawDaoWithPW = false;
            CanWriteRawDaoWithRawPW = false;
            CanWriteSao = false;
            CanWriteTao = false;
        }

    }
}
