using System;
using System.Runtime.InteropServices;
using System.Security;
using JaldaLin.Validations;

namespace JaldaLin.Extensions
{
    /// <summary>
    /// Utility extensions for handling sensitive strings
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    public static class SafeStringExtensions
    {
        /// <summary>
        /// Convert the SecureString to plaint text string which can be used poorly and vulnerray thus it should be used flexibly
        /// </summary>
        /// <remarks>
        /// https://stackoverflow.com/a/5200793
        /// </remarks>
        public static string ToUnsecuredString(this SecureString secureString)
        {
            // The BSTR pointer starts at zero so the finally block frees memory only when it was
            // really allocated.
            IntPtr unmanagedString = IntPtr.Zero;
            if (secureString != null && secureString.Length > 0)
            {
                try
                {
                    // The secret is copied into unmanaged memory here; the finally block zeroes
                    // that copy before freeing it, even if the conversion throws.
                    unmanagedString = Marshal.SecureStringToBSTR(secureString);
                    return Marshal.PtrToStringBSTR(unmanagedString);
                }
                finally
                {
                    if (unmanagedString != IntPtr.Zero)
                    {
                        Marshal.ZeroFreeBSTR(unmanagedString);
                    }
                }
            }
            else
            {
                // A null or empty SecureString gives an empty string and never null.
                return string.Empty;
            }
        }

        /// <summary>
        /// Copies into destination secure string.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="destination">The destination.</param>
        public static void CopyInto(this SecureString source, SecureString destination)
        {
            Requires.NotNull(destination, nameof(destination));

            // The destination is cleared first so that copying into a non-empty SecureString
            // replaces its content instead of adding to it.
            destination.Clear();
            var unsecured = source.ToUnsecuredString();
            foreach (var c in unsecured)
            { 
                destination.AppendChar(c);
            }
        }

        /// <summary>
        /// Converts to secure string.
        /// </summary>
        /// <param name="plainString">The plain string.</param>
        /// <returns></returns>
        public static SecureString ToSecuredString(this string plainString)
        {
            // Null and empty input both give a new, empty SecureString, never null.
            if (string.IsNullOrEmpty(plainString))
            {
                return new SecureString();
            }

            var secured = new SecureString();
            foreach(var c in plainString)
            {
                secured.AppendChar(c);
            }

            return secured;
        }
    }
}
