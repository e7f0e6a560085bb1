/*
 * Raised when a lock on a resource cannot be obtained; it sits outside the security family, and a
 * null message becomes the fixed unable-to-retrieve-lock text.
 */
using System;

namespace JaldaLin.Exceptions
{
    public class JaldaLinLockException : JaldaLinBaseException
    {
        public JaldaLinLockException()
            : this(null)
        {
        }

        public JaldaLinLockException(string message)
            : this(message, null)
        {
        }

        public JaldaLinLockException(string message, Exception innerException)
            : base(message ?? "Unable to retrieve a lock for the resource.", innerException)
        {
        }
    }
}
