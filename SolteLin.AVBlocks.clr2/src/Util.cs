/*
 * Static helpers that convert between managed strings and NUL-terminated UTF-8 or UTF-16 byte data
 * for the native layer, plus a cast of native license status codes to LicenseStatusFlags.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace SolteLin.AVBlocks
{
    internal static class Util
    {
        // IntPtr pUtf8 is assumed valid
        unsafe private static int GetNativeUtf8Size(IntPtr pUtf8)
        {
            if (pUtf8 == IntPtr.Zero)
                return -1;

            // Counts bytes up to but not including the first zero byte. A zero pointer returns -1,
            // so callers can tell null from empty.
            int count = 0;
            byte* ptr = (byte*)pUtf8.ToPointer();

            while (*ptr++ != 0)
                count++;

            return count;
        }

        internal static string GetStringFromNativeUtf8(IntPtr pUtf8)
        {
            int numBytes = GetNativeUtf8Size(pUtf8);

            // A length of -1 (zero pointer) yields null and 0 yields string.Empty. UTF8Encoding
            // with throwOnInvalidBytes false replaces invalid bytes instead of throwing.
            if (numBytes > 0)
            {
                byte[] byteArray = new byte[numBytes];

                Marshal.Copy(pUtf8, byteArray, 0, numBytes);
                UTF8Encoding enc = new UTF8Encoding(false, false);  // New instance without BOM (Byte-Order Mark)

                return enc.GetString(byteArray);
            }
            if (numBytes == 0)
                return string.Empty;

            // pNativeUtf8 is NULL
            return null;
        }

        internal static byte[] GetUtf8BytesFromString(String s)
        {
            if (s == null)
                return null;

            UTF8Encoding enc = new UTF8Encoding(false, false);  // Create a new instance without BOM (Byte-Order Mark)

            // The appended "\0" gives native code a terminated string, so "ab" becomes 3 bytes.
            return enc.GetBytes(s + "\0");
        }

        internal static byte[] GetUtf16BytesFromString(String s)
        {
            if (s == null)
                return null;

            UnicodeEncoding enc = new UnicodeEncoding(false, false);    // Create a new Instance without BOM (Byte-Order Mark) and with bigendian = false

            // Uses little-endian order with no BOM and no terminator, so "ab" becomes 4 bytes.
            return enc.GetBytes(s);
        }

        internal static LicenseStatusFlags LicenseStatus(int status)
        {
            try
            {
                // Any integer is cast straight to the flags enum, so 3 gives ValidationInProgress
                // | DemoBuild.
                return (LicenseStatusFlags)status;
            }
            catch (InvalidCastException)
            {
                return LicenseStatusFlags.Ready;    // No flags set
            }
        }
    }
}
