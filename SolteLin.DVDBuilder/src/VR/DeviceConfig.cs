/*
 * Two thin views over a native device configuration, one for a folder target and one for an
 * optical drive. Each keeps the pointer it is built with, rejects a zero pointer, and forwards
 * every property read or write to the native side. Neither type releases that pointer.
 */
using System;

namespace SolteLin.DVDBuilder.VR
{
    // Represents the FileSystem device configuration
    public class FileSystemDeviceConfig
    {
        /// @cond
        internal FileSystemDeviceConfig(IntPtr nativeRef)
        {
            // Failing at construction means no property ever forwards a zero pointer.
            if (IntPtr.Zero == nativeRef)
            {
                throw new NullReferenceException("FileSystemDeviceConfig inner object cannot be null");
            }

            _nativeRef = nativeRef;
        }
        /// @endcond

        /// @included
        public string Folder
        {
            get
            {
                // The string comes back ready-made from the native helper, without going through
                // Util.
                return Native.FileSystemDeviceConfig_folder_helper(_nativeRef);
            }
        }

        /// @cond
        private IntPtr _nativeRef;
        /// @endcond
    }


    // Represents the OpticalDisc device configuration
    public class OpticalDiscDeviceConfig
    {
        /// @cond
        internal OpticalDiscDeviceConfig(IntPtr nativeRef)
        {
            if (IntPtr.Zero == nativeRef)
            {
                throw new NullReferenceException("OpticalDiscDeviceConfig inner object cannot be null");
            }

            _nativeRef = nativeRef;
        }
        /// @endcond

        /// @included
        public char DriveLetter
        {
            get
            {
                // The native value is cast directly to char, so a value of 69 reads as 'E'.
                return (char) Native.OpticalDiscDeviceConfig_driveLetter(_nativeRef);
            }
        }

        /// @included
        public string VolumeLabel
        {
            get
            {
                return Native.OpticalDiscDeviceConfig_volumeLabel_helper(_nativeRef);
            }
            set
            {
                // Sends the label as null-terminated UTF-16 bytes; a null label sends a null
                // array.
                Native.OpticalDiscDeviceConfig_setVolumeLabel(_nativeRef, Util.GetNativeBytesFromString(value));
            }
        }

        /// @included
        public IntPtr DeviceHandle
        {
            get
            {
                return Native.OpticalDiscDeviceConfig_deviceHandle(_nativeRef);
            }
        }

        /// @cond
        private IntPtr _nativeRef;
        /// @endcond
    }
}
