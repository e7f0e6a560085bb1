/*
 * Security-family exception for a caller lacking the right to an operation; constructors chain,
 * and a null message becomes the fixed lacking-access-right text.
 */
using System;

namespace JaldaLin.Exceptions
{
    public class JaldaLinNotAuthorizedException : JaldaLinSecurityException
    {
        public JaldaLinNotAuthorizedException() : this(null) { }
        public JaldaLinNotAuthorizedException(string message) : this(message, null) { }
        public JaldaLinNotAuthorizedException(string message, Exception innerException) : base(message ?? "You are lacking the appropriate access right for this operation.", innerException) { }
    }
}
