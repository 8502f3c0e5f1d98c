namespace SolteLin.Burner
{
    #region Enumerations

    /// <summary>
    /// Specifies formatting types for BD disk can be used with <see cref="BD.FormatType"/> property.
    /// </summary>
    /// 
    public enum BDFormatType
    {
        /// <summary>
        /// Full BD format.
        /// </summary>
        BdFull = 0x0,
    }

    /// <summary>
    /// Specifies formatting subtypes for BD disc can be used with <see cref="BD.FormatSubType"/> property.
    /// </summary>
    /// 
    public enum BDFormatSubType
    {
        /// <summary>
        /// SRM+POW write only BD-R.
        /// </summary>
        BdRSrmPow = 0x0,

        /// <summary>
        /// SRM write only BD-R.
        /// </summary>
        BdRSrmNoPow = 0x1,

        /// <summary>
        /// BD-RE recordable, randomly erasable BD.
        /// </summary>
        BdReQuickReformat = 0x100,

        /// <summary>
        /// BD-RE recordable, randomly erasable BD.
        /// </summary>
        BdReNoCert = 0x101,

        /// <summary>
        /// BD-RE recordable, randomly erasable BD.
        /// </summary>
        BdReFullCert = 0x102,

        /// <summary>
        /// BD-RE recordable, randomly erasable BD.
        /// </summary>
        BdReQuickCert = 0x103,
    }

    #endregion
}
