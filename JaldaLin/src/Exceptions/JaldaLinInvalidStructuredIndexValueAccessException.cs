/*
 * Security-family exception for a rejected structured index field value; the shorter constructors
 * chain to the full one, which substitutes "Invalid structured index field value." for a null
 * message.
 */
using System;

namespace JaldaLin.Exceptions
{
    public class JaldaLinInvalidStructuredIndexValueAccessException : JaldaLinSecurityException
    {
        public JaldaLinInvalidStructuredIndexValueAccessException() : this(null) { }
        public JaldaLinInvalidStructuredIndexValueAccessException(string message) : this(message, null) { }
        public JaldaLinInvalidStructuredIndexValueAccessException(string message, Exception innerException) : base(message ?? "Invalid structured index field value.", innerException) { }
    }
}
