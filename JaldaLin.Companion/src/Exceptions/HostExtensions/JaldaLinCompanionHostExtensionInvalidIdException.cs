/*
 * Signals an invalid host extension id. Its constructors pass null defaults to the two-argument
 * one, which supplies the text and forwards to the host extension base.
 */
using System;

namespace JaldaLin.Companion.Exceptions.HostExtensions
{
    /// <summary>
    /// Catching JaldaLinCompanionHostExtensionException also catches this type.
    /// </summary>
    public class JaldaLinCompanionHostExtensionInvalidIdException : JaldaLinCompanionHostExtensionException
    {
        public JaldaLinCompanionHostExtensionInvalidIdException() : this(default)
        { }

        public JaldaLinCompanionHostExtensionInvalidIdException(string message) : this(message, default)
        { }

        /// <summary>
        /// Any non-null message from the caller overrides this text.
        /// </summary>
        public JaldaLinCompanionHostExtensionInvalidIdException(string message, Exception innerException) : base(message ?? "The host extension id is invalid.", innerException)
        { }
    }
}
