namespace SolteLin.DVDBuilder
{
    // Indicates the license status of the DVDBuilder software.
    [System.Flags]
    public enum LicenseStatusFlags
    {
        /// Licensed to use
        Ready = 0,

        /// Validating user license key
        ValidationInProgress = 1,

        /// Building DVD files with demo build
        DemoBuild = 2
    }

}
