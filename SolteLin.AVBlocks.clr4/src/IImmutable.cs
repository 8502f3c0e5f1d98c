namespace SolteLin.AVBlocks
{
    /// <summary>
    /// Implemented by objects that can be made read-only, e.g. the outputs of <see cref="MediaInfo"/>.
    /// </summary>
    internal interface IImmutable
    {
        /// <summary>
        /// Implementers pair a public getter with an explicit setter, so only code that casts to
        /// this interface can change the flag.
        /// </summary>
        bool Immutable { get; set; }
    }
}
