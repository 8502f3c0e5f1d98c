namespace SolteLin.Burner
{
    #region Enumerations

    /// <summary>
    /// Specifies how CD data is to be read from the track on the device.
    /// </summary>
    /// 
    public enum CDCopyReadMethod
    {
        /// <summary>
        /// Read the full sector (raw including the sync field).
        /// </summary>
        CdFullRaw = 0x1,
        /// <summary>
        /// Read 2,352 bytes per track.
        /// </summary>
        CdRaw2352 = 0x2
    }

    /// <summary>
    /// Specifies how CD data is to be read from the data source to the device.
    /// </summary>
    /// 
    public enum CDCopyWriteMethod
    {
        /// <summary>
        /// Full with the sync field.
        /// </summary>
        CdFullRaw = 0x1,
        /// <summary>
        /// 2,352 Red Book encoded bytes.
        /// </summary>
        CdRaw2352 = 0x2,
        /// <summary>
        /// Full Raw write type but without sync field.
        /// </summary>
        CdRaw = 0x3,
        /// <summary>
        /// Cooked. Only the user data portion of the sector is written.
        /// </summary>
        CdCooked = 0x4,
    }

    /// <summary>
    /// Represents predefined field structure for pregap.
    /// </summary>
    /// 
    public struct CDPregap
    {
        /// <summary>
        /// Predefined CD pregap start.
        /// </summary>
        public const int Start = -150;
        /// <summary>
        /// Predefined CD pregap length.
        /// </summary>
        public const int Length = 150;
    }

    #endregion
}
