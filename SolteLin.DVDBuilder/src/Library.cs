/*
 * Provides static licensing calls over native functions. String arguments are converted to UTF-8
 * byte arrays before the call, and raw native status values are mapped to LicenseStatusFlags by
 * Util.LicenseStatus.
 */
namespace SolteLin.DVDBuilder
{
    public static class Library
    {
        /***********************
        * initialization
        *
        ***********************/
        public static void Initialize() { }
        
        public static void Shutdown() { }

        /************************
        * licensing
        *
        ************************/
        public static LicenseStatusFlags SetLicense(string license)
        {
            // Returns the status that results from applying this license, mapped the same way as
            // the LicenseStatus property.
            return Util.LicenseStatus(Native.dvdb_set_license(Util.GetUtf8BytesFromString(license)));
        }
        
        public static LicenseStatusFlags LicenseStatus
        {
            get
            {
                return Util.LicenseStatus(Native.dvdb_license_status());
            }
        }
        
        public static bool IsLicensed(string product, string feature)
        {
            // Product and feature are each converted to UTF-8 separately and passed to native code
            // in that order.
            return Native.dvdb_is_licensed(Util.GetUtf8BytesFromString(product), Util.GetUtf8BytesFromString(feature));
        }
    }
}
