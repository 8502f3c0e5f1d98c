namespace SolteLin.AVBlocks
{
    /// <summary>
    /// Messages of the exceptions thrown by the managed objects.
    /// </summary>
    internal static class ErrorMessage
    {
        /// <summary>
        /// Shared text of the NotSupportedException thrown by setters of objects whose Immutable
        /// flag is set.
        /// </summary>
        internal const string ObjectImmutable = "The object is immutable and cannot be changed.";
    }
}
