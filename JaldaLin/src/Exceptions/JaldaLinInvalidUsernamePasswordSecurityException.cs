/*
 * Exception for a rejected username or password; each constructor chains into one base call, which
 * supplies default text when the message is null.
 */
using System;

namespace JaldaLin.Exceptions
{
    public class JaldaLinInvalidUsernamePasswordSecurityException : JaldaLinSecurityException
    {
        public JaldaLinInvalidUsernamePasswordSecurityException() : this(null) { }
        public JaldaLinInvalidUsernamePasswordSecurityException(string message) : this(message, null) { }
        /// <summary>
        /// The parameterless and message-only constructors both arrive here with a null message, so
        /// they get the default text.
        /// </summary>
        public JaldaLinInvalidUsernamePasswordSecurityException(string message, Exception innerException) : base(message ?? "Invalid username or password.", innerException) { }
    }
}
