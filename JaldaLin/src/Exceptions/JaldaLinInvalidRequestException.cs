/*
 * Rejects an invalid request; both shorter constructors chain to the two-argument one, where a
 * null message becomes "Invalid request." and the inner exception passes through.
 */
using System;

namespace JaldaLin.Exceptions
{
    public class JaldaLinInvalidRequestException : JaldaLinBaseException
    {
        public JaldaLinInvalidRequestException()
            : this(null)
        {
        }

        public JaldaLinInvalidRequestException(string message)
            : this(message, null)
        {
        }

        public JaldaLinInvalidRequestException(string message, Exception innerException)
            : base(message ?? "Invalid request.", innerException)
        {
        }
    }
}
