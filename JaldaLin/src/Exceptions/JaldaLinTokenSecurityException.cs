/*
 * Security-family exception for a bad authentication token or signature; constructors chain, and a
 * null message becomes the fixed invalid-token-or-signature text.
 */
using System;

namespace JaldaLin.Exceptions
{
    public class JaldaLinTokenSecurityException : JaldaLinSecurityException
    {
        public JaldaLinTokenSecurityException() : this(null) { }
        public JaldaLinTokenSecurityException(string message) : this(message, null) { }
        public JaldaLinTokenSecurityException(string message, Exception innerException) : base(message ?? "Invalid authentication token or signature.", innerException) { }
    }
}
