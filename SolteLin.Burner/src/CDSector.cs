using System;
using System.Runtime.InteropServices;

namespace SolteLin.Burner
{
    public static class CDSector
    {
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

        public static Int32 GetTrackBlockSize(TrackType tt)
        {
            switch (tt)
            {
                case TrackType.Audio: { return 2352; }
                case TrackType.Mode0: { return 2336; }
                case TrackType.Mode1: { return 2048; }
                case TrackType.Mode2Form1: { return 2336; }
                case TrackType.Mode2Form1Xa: { return 2048; }
                case TrackType.Mode2Form1XaRaw: { return 2056; }
                case TrackType.Mode2Form2: { return 2336; }
                case TrackType.Mode2Formless: { return 2336; }
                case TrackType.Mode2Mixed: { return 2336; }
                case TrackType.ModeRaw: { return 2448; }
            }

            return 0;
        }

        public static TrackType GetTrackType(byte[] blockData)
        {
            return GetTrackType(blockData, 2448);
        }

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
