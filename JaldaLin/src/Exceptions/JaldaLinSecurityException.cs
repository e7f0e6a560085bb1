/*
 * Root of the security family; each shown subclass passes a non-null default, so "Access denied."
 * appears only when this type itself receives null.
 */
using System;

namespace JaldaLin.Exceptions
{
    public class JaldaLinSecurityException : JaldaLinBaseException
    {
        public JaldaLinSecurityException() : this(null) { }
        public JaldaLinSecurityException(string message) : this(message, null) { }
        public JaldaLinSecurityException(string message, Exception innerException) : base(message ?? "Access denied.", innerException) { }
    }
}
