using System;

namespace JaldaLin.Exceptions
{
    public class JaldaLinNotAuthenticatedException : JaldaLinSecurityException
    {
        public JaldaLinNotAuthenticatedException() : this(null) { }
        public JaldaLinNotAuthenticatedException(string message) : this(message, null) { }
        /// <summary>
        /// Kept apart from JaldaLinNotAuthorizedException, so callers can tell a missing sign-in
        /// from missing rights.
        /// </summary>
        public JaldaLinNotAuthenticatedException(string message, Exception innerException) : base(message ?? "Authentication is required for this operation.", innerException) { }
    }
}
