/*
 * Moves strings between managed code and native null-terminated buffers in UTF-8 or UTF-16. The
 * two internal entry points, GetStringFromNative and GetNativeBytesFromString, both use UTF-16.
 * Readers count units up to the terminator, copy those bytes and decode them, while writers append
 * a terminator before encoding. The class also turns a raw integer into LicenseStatusFlags.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace SolteLin.DVDBuilder
{
    // This class provides some utility functions for string handling.
    internal static class Util
    {
        #region UTF-8 encoded string marshalling

        static unsafe private int GetNativeUtf8Size(IntPtr pUtf8)
        {
            if (IntPtr.Zero == pUtf8)
            {
                // -1 marks a null pointer, so callers return null rather than an empty string.
                return -1;
            }

            int size = 0;
            // Counts the bytes before the first zero byte; for 'h', 'i', 0 the size is 2.
            byte* p = (byte*) pUtf8.ToPointer();
            while (0 != *p++) ++size;

            return size;
        }

        static private string GetStringFromNativeUtf8(IntPtr pUtf8)
        {
            int size = GetNativeUtf8Size(pUtf8);

            if (size > 0)
            {
                byte[] bytes = new byte[size];
                Marshal.Copy(pUtf8, bytes, 0, size);

                // No byte order mark is used, and invalid bytes are decoded as replacement
                // characters instead of throwing.
                return (new UTF8Encoding(false, false)).GetString(bytes);
            }
            else if (0 == size)
            {
                return String.Empty;
            }
            else
            {
                return null;
            }
        }

        static internal byte[] GetUtf8BytesFromString(string s)
        {
            if (null == s)
            {
                return null;
            }

            // The appended "\0" gives the native side its terminator: "hi" becomes three bytes.
            return (new UTF8Encoding(false, false)).GetBytes(s + "\0");
        }

        #endregion // UTF-8 encoded string marshalling

        #region UTF-16 encoded string marshalling

        static unsafe private int GetNativeUtf16Size(IntPtr pUtf16)
        {
            if (IntPtr.Zero == pUtf16)
            {
                return -1;
            }

            int size = 0;
            // Counts 16-bit units up to the first zero unit.
            short* p = (short*)pUtf16.ToPointer();
            while (0 != *p++) ++size;

            // Returns a byte count, not a character count: "ab" has two units, so the result is 4.
            return size * 2;
        }

        static private string GetStringFromNativeUtf16(IntPtr pUtf16)
        {
            int size = GetNativeUtf16Size(pUtf16);

            if (size > 0)
            {
                byte[] bytes = new byte[size];
                Marshal.Copy(pUtf16, bytes, 0, size);

                // Decodes as little-endian with no byte order mark, the same layout
                // GetUtf16BytesFromString writes.
                return (new UnicodeEncoding(false, false)).GetString(bytes);
            }
            else if (0 == size)
            {
                return String.Empty;
            }
            else
            {
                return null;
            }
        }

        static internal byte[] GetUtf16BytesFromString(string s)
        {
            if (null == s)
            {
                return null;
            }

            // "ab" plus the terminator encodes to 6 bytes, low byte first.
            return (new UnicodeEncoding(false, false)).GetBytes(s + "\0");
        }

        #endregion // UTF-16 encoded string marshalling

        static internal string GetStringFromNative(IntPtr pNativeString)
        {
            // Every native string read through this helper is taken as UTF-16.
            return GetStringFromNativeUtf16(pNativeString);
        }

        static internal byte[] GetNativeBytesFromString(string s)
        {
            return GetUtf16BytesFromString(s);
        }

        // Converts integer value to LicenseStatusFlags enum element.
        static internal LicenseStatusFlags LicenseStatus(int status)
        {
            try
            {
                // An enum cast keeps any bit pattern, so 3 yields ValidationInProgress |
                // DemoBuild, and bits with no name pass through.
                return (LicenseStatusFlags)status;
            }
            catch (System.InvalidCastException)
            {
            }
            return LicenseStatusFlags.Ready;
        }
    }

}
