using System;

namespace SolteLin.Burner
{
    /// <summary>
    /// Used of raw CD output this class indicates the TrackType of the block.
    /// </summary>
    /// <remarks>
    /// Some raw disc classes that return CDMode use this class.
    /// </remarks>
    public class CDMode
    {
        public CDMode()
        {
            // Defaults stay in place until a successful copy from a native object.
            Type = TrackType.Audio;
            Position = 0;
        }

        public TrackType Type { get; set; }
        public int Position { get; set; }

        /// <summary>
        /// Returns false and leaves the current values untouched when the pointer is zero.
        /// </summary>
        internal bool CopyFromNative(IntPtr nativeCDMode)
        {
            if (IntPtr.Zero == nativeCDMode)
            {
                return false;
            }

            Type = NativeAPI.CDMode_type(nativeCDMode);
            Position = NativeAPI.CDMode_pos(nativeCDMode);
            return true;
        }

        /// <summary>
        /// Returns false and writes nothing when the pointer is zero.
        /// </summary>
        internal bool CopyToNative(IntPtr nativeCDMode)
        {
            if (IntPtr.Zero == nativeCDMode)
            {
                return false;
            }

            NativeAPI.CDMode_setType(nativeCDMode, Type);
            NativeAPI.CDMode_setPos(nativeCDMode, Position);
            return true;
        }
    }
}
