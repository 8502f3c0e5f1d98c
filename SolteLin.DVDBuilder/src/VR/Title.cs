using System;

namespace SolteLin.DVDBuilder.VR
{
    // Class that holds information about a single title.
    public class Title
    {
        /// @{ cond
        // constructor
        internal Title()
        {
        }
        /// @} cond

        /// @{ included
        // getter
        public double Duration
        {
            get
            {
                return _duration;
            }
        }
        /// @} included

        internal bool CopyFromNative(IntPtr native)
        {
            // A zero handle leaves the previous duration unchanged and reports false.
            if (IntPtr.Zero == native)
            {
                return false;
            }

            // Duration is copied once here. Later reads of the property do not query native code.
            _duration = Native.Title_duration(native);

            return true;
        }

        /// @{ cond
        // member variables
        //
        private double _duration;
        /// @} cond
    }
}
