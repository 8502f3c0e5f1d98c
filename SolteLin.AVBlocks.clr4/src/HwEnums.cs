namespace SolteLin.AVBlocks
{
    /// <summary>
    /// Hardware device vendor.
    /// </summary>
    public enum HwVendor
    {
        /// <summary>
        /// None is 0, so it is the value of any field of these enums that has not been assigned.
        /// </summary>
        None = 0,
        Intel = 1,
        Nvidia = 2,
    }

    /// <summary>
    /// Kind of a hardware codec.
    /// </summary>
    public enum HwCodecType
    {
        None = 0,
        H264Encoder = 1,
    }

    /// <summary>
    /// Physical engine of a hardware codec.
    /// </summary>
    public enum HwEngine
    {
        None = 0,
        QuickSync = 1,
    }

    /// <summary>
    /// Low level API used to talk to a hardware codec.
    /// </summary>
    public enum HwApi
    {
        None = 0,
        IntelMedia = 1,
    }
}
