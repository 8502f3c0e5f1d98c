/*
 * Static helpers that hand caller-owned byte arrays to a native CD sector object, used to build
 * raw CD blocks and to detect a block's track type, plus a lookup from track type to block size.
 * Each native call creates a fresh native sector object, pins the managed arrays so the garbage
 * collector cannot move them while native code holds their addresses, and frees the pins and the
 * sector afterwards.
 */
using System;
using System.Runtime.InteropServices;

namespace SolteLin.Burner
{
    public static class CDSector
    {
        /// <summary>
        /// Returns false without any native call when either array is null; otherwise returns the
        /// native encoder's result. Only inputData.Length is passed to native code; the size of
        /// outputRawData is not.
        /// </summary>
        public static bool EncodeRawCDBlock(TrackType tt,
                                            Int32 lba,
                                            bool scramble,
                                            byte[] outputRawData,
                                            byte[] inputData)
        {
            bool result = false;
            if ((null != inputData) &&
                (null != outputRawData))
            {
                IntPtr nativeCDSector = NativeAPI.CreateCDSector();
                GCHandle pinInput = GCHandle.Alloc(inputData, GCHandleType.Pinned);
                IntPtr nativeInput = Marshal.UnsafeAddrOfPinnedArrayElement(inputData, 0);

                GCHandle pinOutput = GCHandle.Alloc(outputRawData, GCHandleType.Pinned);
                IntPtr nativeOutput = Marshal.UnsafeAddrOfPinnedArrayElement(outputRawData, 0);
                result = NativeAPI.CDSector_encodeRawCDBlock(nativeCDSector,
                                                             tt,
                                                             lba,
                                                             scramble,
                                                             nativeOutput,
                                                             nativeInput,
                                                             (UInt32)inputData.Length);

                // Both pins are released, then the sector object, after the native call has
                // returned.
                if (pinInput.IsAllocated)
                {
                    pinInput.Free();
                }

                if (pinOutput.IsAllocated)
                {
                    pinOutput.Free();
                }

                NativeAPI.CDSector_release(nativeCDSector);
            }

            return result;
        }

        /// <summary>
        /// Maps each track type to its BlockSize member; any other value, such as TrackType.Error,
        /// gives 0.
        /// </summary>
        public static Int32 GetTrackBlockSize(TrackType tt)
        {
            switch (tt)
            {
                case TrackType.Audio: { return (int)BlockSize.Cdda; }
                case TrackType.Mode0: { return (int)BlockSize.CdRomMode0; }
                case TrackType.Mode1: { return (int)BlockSize.CdRom; }
                case TrackType.Mode2Form1: { return (int)BlockSize.CdRomMode2Form1; }
                case TrackType.Mode2Form1Xa: { return (int)BlockSize.CdRomMode2Form1Xa; }
                case TrackType.Mode2Form1XaRaw: { return (int)BlockSize.CdRomMode2Form1XaRaw; }
                case TrackType.Mode2Form2: { return (int)BlockSize.CdRomMode2Form2; }
                case TrackType.Mode2Formless: { return (int)BlockSize.CdRomMode2Formless; }
                case TrackType.Mode2Mixed: { return (int)BlockSize.CdRomMode2Mixed; }
                case TrackType.ModeRaw: { return (int)BlockSize.CdRaw; }
            }

            return 0;
        }

        public static TrackType GetTrackType(byte[] blockData)
        {
            // Defaults the block size to a raw CD block.
            return GetTrackType(blockData, (int)BlockSize.CdRaw);
        }

        /// <summary>
        /// Returns TrackType.Error without a native call when the array is null, blockSize is not
        /// positive, or the array is shorter than blockSize, for example a 100-byte array with
        /// blockSize 200. A longer array is accepted; only its start address and blockSize reach
        /// native code.
        /// </summary>
        public static TrackType GetTrackType(byte[] blockData, int blockSize)
        {
            TrackType result = TrackType.Error;
            if ((null != blockData) && 
                (blockData.Length >= blockSize) &&
                (0 < blockSize))
            {
                IntPtr nativeCDSector = NativeAPI.CreateCDSector();
                GCHandle pinData = GCHandle.Alloc(blockData, GCHandleType.Pinned);
                IntPtr nativeData = Marshal.UnsafeAddrOfPinnedArrayElement(blockData, 0);
                result = NativeAPI.CDSector_getTrackType(nativeCDSector, nativeData, blockSize);

                if (pinData.IsAllocated)
                {
                    pinData.Free();
                }

                NativeAPI.CDSector_release(nativeCDSector);
            }

            return result;
        }
    }
}
