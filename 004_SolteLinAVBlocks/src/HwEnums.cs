namespace SolteLin.AVBlocks
{
    /// <summary>
    /// Hardware device vendor.
    /// </summary>
    public enum HwVendor
    {
        None = 0,
        Intel = 1,
        Nvidia = 2,
        Amd = 3,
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
        Nvenc = 2,
        Vce = 3,
    }

    /// <summary>
    /// Low level API used to talk to a hardware codec.
    /// </summary>
    public enum HwApi
    {
        None = 0,
        IntelMedia = 1,
        Nvenc = 2,
        AmdOpenVideo = 3,
        AmdMft = 4,
    }
}
