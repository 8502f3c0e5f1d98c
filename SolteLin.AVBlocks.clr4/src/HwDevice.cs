using System;
using System.Collections.Generic;

namespace SolteLin.AVBlocks
{
	/// <summary>
	/// Describes a hardware device.
	/// </summary>
    public class HwDevice
    {
		/// <summary>
		/// Gets the device name.
		/// </summary>
        public string Name { get; internal set; }

		/// <summary>
		/// Gets the device vendor.
		/// </summary>
        public HwVendor Vendor { get; internal set; }

		/// <summary>
		/// Gets the device ID.
		/// </summary>
        public long ID { get; internal set; }

		/// <summary>
		/// Gets a list of the supported codecs.
		/// </summary>
        public IList<HwCodec> Codecs
        {
            // The read-only wrapper stops callers from adding or removing items. It still shows
            // later changes made through the internal codecs field.
            get { return this.codecs.AsReadOnly(); }
        }

        /// <summary>
        /// Builds a managed snapshot of a native device, including its codecs. Name, ID and vendor
        /// are copied values, so later changes to the native device are not seen here.
        /// </summary>
        internal static HwDevice FromNative(IntPtr nativeDevice)
        {
            HwDevice device = new HwDevice();

            device.Name = Native.HwDevice_nameString(nativeDevice);
            device.ID = Native.HwDevice_ID(nativeDevice);
            device.Vendor = (HwVendor)Native.HwDevice_vendor(nativeDevice);

            IntPtr nativeCodecs = Native.HwDevice_codecs(nativeDevice);

            int codecsCount = Native.HwCodecList_count(nativeCodecs);
            for (int i = 0; i < codecsCount; ++i)
            {
                IntPtr nativeCodec = Native.HwCodecList_at(nativeCodecs, i);
                // Null codec entries are skipped, so Codecs.Count can be smaller than the native
                // count.
                if (nativeCodec != IntPtr.Zero)
                    device.codecs.Add(HwCodec.FromNative(nativeCodec));
            }

            return device;
        }

        internal List<HwCodec> codecs = new List<HwCodec>();
    }
}
