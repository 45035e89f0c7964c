/*
 * Converts between plain strings, SecureString and a byte array. ToByteArray copies the UTF-16
 * code units out of unmanaged memory, e.g. "abc" gives 6 bytes, and ToSecureString builds a
 * SecureString from text.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Norbezo.Extensions
{
    public static class SecureStringExtensions
    {
        /// <summary>
        /// The UTF-16 bytes of the secret; an unset (null) string gives an empty array.
        /// </summary>
        public static byte[] ToByteArray(this SecureString secureString)
        {
            if (secureString == null)
                return new byte[0];

            // Two bytes per character, because SecureStringToGlobalAllocUnicode yields UTF-16 code
            // units.
            var bytes = new byte[secureString.Length * 2];
            var pointer = Marshal.SecureStringToGlobalAllocUnicode(secureString);
            try
            {
                Marshal.Copy(pointer, bytes, 0, bytes.Length);
            }
            finally
            {
                // The unmanaged copy is zeroed and freed even if Copy throws. The returned managed
                // array is not cleared by this method.
                Marshal.ZeroFreeGlobalAllocUnicode(pointer);
            }
            return bytes;
        }

        public static bool IsNullOrEmpty(this SecureString secureString)
        {
            return secureString == null || secureString.Length == 0;
        }

        public static SecureString ToSecureString(this string text)
        {
            var secureString = new SecureString();
            // Null text gives an empty SecureString instead of throwing. MakeReadOnly is never
            // called, so callers can still append.
            foreach (var c in text ?? string.Empty)
                secureString.AppendChar(c);
            return secureString;
        }
    }
}
