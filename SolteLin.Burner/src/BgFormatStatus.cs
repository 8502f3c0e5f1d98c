namespace SolteLin.Burner
{
    /// <summary>
    /// Specifies the background formatting status.
    /// </summary>
    public enum BgFormatStatus
    {
        /// <summary>
        /// The medium not formatted.
        /// </summary>
        NotFormatted = 0x0,
        /// <summary>
        /// Partially formatted.
        /// </summary>
        Partial = 0x1,
        /// <summary>
        /// Quick formatting is pending.
        /// </summary>
        Pending = 0x2,
        /// <summary>
        /// Formatting completed.
        /// </summary>
        Completed = 0x3
    }

}
