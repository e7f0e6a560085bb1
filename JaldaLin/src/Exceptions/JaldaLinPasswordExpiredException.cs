/*
 * Security-family exception for an expired password; the shorter constructors chain to the full
 * one, which turns a null message into "The password has expired."
 */
using System;

namespace JaldaLin.Exceptions
{
    public class JaldaLinPasswordExpiredException : JaldaLinSecurityException
    {
        public JaldaLinPasswordExpiredException() : this(null) { }
        public JaldaLinPasswordExpiredException(string message) : this(message, null) { }
        public JaldaLinPasswordExpiredException(string message, Exception innerException) : base(message ?? "The password has expired.", innerException) { }
    }
}
