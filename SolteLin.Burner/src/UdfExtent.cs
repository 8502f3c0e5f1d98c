using System;
namespace SolteLin.Burner
{
    /// <summary>
    /// Describes a file location and size.
    /// </summary>
    /// 
    public class UdfExtent
    {

        /// <summary>
        /// Constructor
        /// </summary>
        /// 
        public UdfExtent()
        {
            // Length is not set here and keeps its default of 0.
            Partition = 0;
            Address = 0;
        }

        /// <summary>
        /// The partition containing this extent (ICB partition reference number when writing, see 4/14.7.2).The value is only used when a value other than 0 is specified. See UdfPartition::number().
        /// </summary>
        public short Partition { get; set; }
        /// <summary>
        /// The address of the ICB corresponding to the file. The block address is relative to the beginning of the partition containing this extent.
        /// </summary>
        public int Address { get; set; }
        /// <summary>
        /// The length of the file (in bytes), which is zero if the file is a directory,a. symbolic link, or a VAT.
        /// </summary>
        public long Length { get; set; }

        /// <summary>
        /// Creates instance of <see cref="UdfExtent"/> class from a native <see cref="UdfExtent"/> object
        /// </summary>
        ///
        /// <param name="nativeUdfExtent">Native <see cref="UdfExtent"/> instance</param>
        /// 
        /// <returns><see cref="UdfExtent"/> instance that was created from the native object.</returns>
        /// 
        internal static UdfExtent FromNative(IntPtr nativeUdfExtent)
        {
            // A zero pointer yields null, not an empty extent, so callers must check the result.
            UdfExtent extent = null;

            if (IntPtr.Zero != nativeUdfExtent)
            {
                extent = new UdfExtent();
                extent.Address = (int)NativeAPI.UdfExtent_address(nativeUdfExtent);
                extent.Length = (long)NativeAPI.UdfExtent_length(nativeUdfExtent);
                extent.Partition = (short)NativeAPI.UdfExtent_partition(nativeUdfExtent);
            }

            return extent;
        }


        /// <summary>
        /// Returns a native UdfExtent instance that is copy of this instance.
        /// </summary>
        /// 
        /// <returns>Native <see cref="UdfExtent"/> object</returns>
        /// 
        internal IntPtr ToNative()
        {
            // The caller owns the returned native extent and must release it;
            // UdfFileProps.ToNative does so with UdfExtent_release after adding it.
            IntPtr nativeExtent = NativeAPI.CreateUdfExtent();
            // The casts to uint, ulong and ushort reinterpret negative values; for example,
            // Address -1 is sent as 4294967295.
            NativeAPI.UdfExtent_setAddress(nativeExtent, (uint)Address);
            NativeAPI.UdfExtent_setLength(nativeExtent, (ulong)Length);
            NativeAPI.UdfExtent_setPartition(nativeExtent, (ushort)Partition);

            return nativeExtent;
        }
    }

}
