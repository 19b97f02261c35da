/*
 * Converts between plain strings and SecureString: one appends each character to a new
 * SecureString, the other copies the protected contents into an unmanaged buffer and reads a
 * managed string from it.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace GaldaVel.Extensions
{
    public static class StringExtensions
    {
        public static SecureString ToSecureString(this string strToConvert)
        {
            char[] characterArray = strToConvert.ToCharArray();
            SecureString secString = new SecureString();
            foreach (var c in characterArray)
            {
                secString.AppendChar(c);
            }

            return secString;
        }

        public static string ToUnsecureString(this SecureString secure)
        {
            if (secure == null)
            {
                throw new ArgumentNullException("Null secure string");
            }

            IntPtr wrapperString = IntPtr.Zero;
            try
            {
                // The unmanaged copy is zeroed and freed in the finally block even if reading it
                // throws.
                wrapperString = Marshal.SecureStringToGlobalAllocUnicode(secure);
                return Marshal.PtrToStringUni(wrapperString);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(wrapperString);
            }
        }
    }
}
