using System;

namespace JaldaLin.Exceptions
{
    public class JaldaLinInvalidUsernamePasswordSecurityException : JaldaLinSecurityException
    {
        /// <summary>
        /// The cast selects the single-string constructor, which then adds a null inner exception.
        /// </summary>
        public JaldaLinInvalidUsernamePasswordSecurityException() : this((string)null) { }
        public JaldaLinInvalidUsernamePasswordSecurityException(string message) : this(message, null) { }
        public JaldaLinInvalidUsernamePasswordSecurityException(string message, Exception innerException) : base(message ?? "Invalid username or password.", innerException) { }
    }
}
