using System;

namespace JaldaLin.Exceptions
{
    public class JaldaLinInvalidExternalAuthenticatorSetupException : JaldaLinSecurityException
    {
        public JaldaLinInvalidExternalAuthenticatorSetupException() : this(null) { }
        public JaldaLinInvalidExternalAuthenticatorSetupException(string message) : this(message, null) { }
        /// <summary>
        /// Derives from JaldaLinSecurityException, so handlers that catch security failures also
        /// catch a bad authenticator code.
        /// </summary>
        public JaldaLinInvalidExternalAuthenticatorSetupException(string message, Exception innerException) : base(message ?? "The provided authenticator code is invalid.", innerException) { }
    }
}
