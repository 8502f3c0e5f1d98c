/*
 * Reads minus-format manufacturer identifiers from a native record. Two strings come from string
 * accessors, and a third raw identifier is copied into a fixed six-byte managed array that the
 * native side fills through a pinned buffer. Without a native record the strings stay empty and
 * the array stays six zero bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace SolteLin.Burner
{
    public class DVDMinusMediaInfo
    {
        byte[] _id3;
        const int _id3PrefSize = 6;

        public string ManufacturerID1 { get; private set; }
        public string ManufacturerID2 { get; private set; }
        public byte[] ManufacturerID3
        {
            get
            {
                // Returns the internal array itself, so any change a caller makes to its bytes
                // shows up in this object.
                return _id3;
            }
        }

        internal DVDMinusMediaInfo(System.IntPtr nativeDVDMinusMediaInfo)
        {
            ManufacturerID1 = string.Empty;
            ManufacturerID2 = string.Empty;
            _id3 = new byte[_id3PrefSize];

            CopyFromNative(nativeDVDMinusMediaInfo);
        }

        void CopyFromNative(IntPtr nativeDVDMinusMediaInfo)
        {
            if (System.IntPtr.Zero == nativeDVDMinusMediaInfo)
            {
                return;
            }

            ManufacturerID1 = NativeAPI.DVDMinusMediaInfo_manufacturerID1String(nativeDVDMinusMediaInfo);
            ManufacturerID2 = NativeAPI.DVDMinusMediaInfo_manufacturerID2String(nativeDVDMinusMediaInfo);
            CopyBufferFromNative(nativeDVDMinusMediaInfo);
        }

        void CopyBufferFromNative(IntPtr nativeDVDMinusMediaInfo)
        {
            if (System.IntPtr.Zero == nativeDVDMinusMediaInfo)
            {
                return;
            }

            // Keeps the buffer at exactly six bytes, because its length is what the native call is
            // told it may write.
            if (_id3PrefSize != _id3.Length)
            {
                _id3 = new byte[_id3PrefSize];
            }

            UInt32 dwBufferSize = (UInt32)_id3.Length;
            GCHandle wrapperHandle = new GCHandle();
            if (0 < dwBufferSize)
            {
                NativeAPI.BufferDataContainerC nativeBufferContainer = new NativeAPI.BufferDataContainerC();

                // Pinning stops the garbage collector from moving the array while the native call
                // writes into it through the raw address taken below.
                wrapperHandle = GCHandle.Alloc(_id3, GCHandleType.Pinned);
                nativeBufferContainer.buffer = Marshal.UnsafeAddrOfPinnedArrayElement(_id3, 0);
                nativeBufferContainer.bufferSizeInBytes = dwBufferSize;

                NativeAPI.DVDMinusMediaInfo_manufacturerID3(nativeDVDMinusMediaInfo, nativeBufferContainer);
            }

            // The handle is freed only if it was allocated, and it is allocated only when the
            // buffer size is above zero.
            if (wrapperHandle.IsAllocated)
            {
                wrapperHandle.Free();
            }
        }
    }
}
