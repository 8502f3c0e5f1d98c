namespace SolteLin.DVDBuilder
{
    // Subunit that reported progress via callback.
    public enum DVDBuilderStatus
    {
        /// Writing VOB files
        WritingVOB = 1,

        /// Writing IFO files
        WritingIFO = 2
    }

}
