using System;
using System.Collections.Generic;

namespace SolteLin.AVBlocks
{
    /// <summary>
    /// Provides access to the hardware capabilities of the system.
    /// </summary>
    public class Hardware
    {
		/// <summary>
		/// Enumerates available hardware device accelerators.
		/// Call this method after the the constructor.
		/// </summary>
        public void Refresh() { Refresh(HwVendor.None); }

		/// <summary>
		/// Enumerates availbale hardware device accelerators.
		/// </summary>
		/// <param name="vendor"></param>
        public void Refresh(HwVendor vendor)
        {
            // The native hardware object is needed only for this call. It is released at the end,
            // after every device has been copied into managed objects.
            IntPtr nativeHardware = Native.AVBlocksCreateHardware();
            Native.Hardware_refresh(nativeHardware, vendor);

            IntPtr nativeDevices = Native.Hardware_devices(nativeHardware);

            // The old list is cleared before enumeration, so calling Refresh again replaces the
            // devices instead of appending to them.
            devices.Clear();

            int devicesCount = Native.HwDeviceList_count(nativeDevices);
            for (int i = 0; i < devicesCount; ++i)
            {
                IntPtr nativeDevice = Native.HwDeviceList_at(nativeDevices, i);
                // Null entries in the native list are skipped, so Devices may hold fewer items
                // than the native count.
                if (nativeDevice != IntPtr.Zero)
                    devices.Add(HwDevice.FromNative(nativeDevice));
            }

            Native.Reference_release(nativeHardware);
        }

		/// <summary>
		/// A list of the available hardware devices.
		/// </summary>
        public IList<HwDevice> Devices
        {
            get { return this.devices.AsReadOnly(); }
        }

        internal List<HwDevice> devices = new List<HwDevice>();
    }
}
