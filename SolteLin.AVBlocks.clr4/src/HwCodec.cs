using System;

namespace SolteLin.AVBlocks
{
	/// <summary>
	/// Describes a codec.
	/// </summary>
    public class HwCodec
    {
		/// <summary>
		/// Gets the codec name.
		/// </summary>
        public string Name { get; internal set; }

		/// <summary>
		/// Gets the codec type.
		/// </summary>
        public HwCodecType Type { get; internal set; }

		/// <summary>
		/// Gets the physical engine responsible for the codec.
		/// </summary>
        public HwEngine Engine { get; internal set; }

		/// <summary>
		/// Gets the API used to talk to the codec.
		/// </summary>
        public HwApi Api { get; internal set; }

        /// <summary>
        /// Copies the native codec fields into a new managed object. The enum casts do not validate
        /// the native integers, so an unknown value becomes an unnamed enum value rather than an
        /// error.
        /// </summary>
        internal static HwCodec FromNative(IntPtr nativeCodec)
        {
            return new HwCodec
            {
                Name = Native.HwCodec_nameString(nativeCodec),
                Engine = (HwEngine)Native.HwCodec_engine(nativeCodec),
                Type = (HwCodecType)Native.HwCodec_codecType(nativeCodec),
                Api = (HwApi)Native.HwCodec_api(nativeCodec)
            };
        }
    }
}
