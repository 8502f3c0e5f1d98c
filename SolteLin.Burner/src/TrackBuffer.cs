/*
 * Holds a managed copy of a native track buffer: its block geometry and raw bytes. CopyFromNative
 * fills these values from a native handle.
 */
namespace SolteLin.Burner
{

    using System;
    using System.Runtime.InteropServices;

    public class TrackBuffer
    {
        private int _maxBlocks;
        private int _blocks;
        private int _blockSize;
        private byte[] _buffer;

        public int MaxBlocks
        {
            get { return _maxBlocks; }
        }

        public int Blocks
        {
            get { return _blocks; }
        }

        public int BlockSize
        {
            get { return _blockSize; }
            set { _blockSize = value; }
        }


        public byte[] Buffer
        {
            get { return _buffer; }
        }


        /// <summary>
        /// Records only the capacity and block size. Blocks stays 0 and Buffer stays empty until
        /// CopyFromNative runs.
        /// </summary>
        public TrackBuffer(int blockSize, int blocks)
        {
            _maxBlocks = blocks;
            _blockSize = blockSize;
            _blocks = 0;
            _buffer = new byte[0];
        }



        /// <returns>Returns true if copy succeeded</returns>
        /// 
        internal bool CopyFromNative(IntPtr nativeTrackBuffer)
        {
            // A zero handle returns false and leaves every field unchanged.
            if (IntPtr.Zero == nativeTrackBuffer)
                return false;

            _maxBlocks = NativeAPI.TrackBuffer_maxBlocks(nativeTrackBuffer);

            _blocks = NativeAPI.TrackBuffer_blocks(nativeTrackBuffer);
            _blockSize = NativeAPI.TrackBuffer_blockSize(nativeTrackBuffer);

            IntPtr pBuffer = NativeAPI.TrackBuffer_buffer(nativeTrackBuffer);
            // Bytes are copied only for a non-null buffer with blocks; otherwise Buffer keeps its
            // earlier array.
            if (IntPtr.Zero != pBuffer && _blocks != 0)
            {
                // For example, 10 Cdda blocks of 2352 bytes copy 23520 bytes.
                int length = _blocks * _blockSize;
                _buffer = new byte[length];
                Marshal.Copy(pBuffer, _buffer, 0, length);
            }

            return true;
        }

    }
}
