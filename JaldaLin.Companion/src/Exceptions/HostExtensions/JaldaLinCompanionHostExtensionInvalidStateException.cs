/*
 * Reports a host extension in an invalid state. All three constructors end in the two-argument
 * form.
 */
using System;

namespace JaldaLin.Companion.Exceptions.HostExtensions
{
    /// <summary>
    /// Catching JaldaLinCompanionHostExtensionException also catches this type.
    /// </summary>
    public class JaldaLinCompanionHostExtensionInvalidStateException : JaldaLinCompanionHostExtensionException
    {
        public JaldaLinCompanionHostExtensionInvalidStateException() : this(default)
        { }

        public JaldaLinCompanionHostExtensionInvalidStateException(string message) : this(message, default)
        { }

        /// <summary>
        /// This text is non-null, so the host extension base's generic fallback is never applied
        /// for this type.
        /// </summary>
        public JaldaLinCompanionHostExtensionInvalidStateException(string message, Exception innerException) : base(message ?? "The host extension is in an invalid state.", innerException)
        { }
    }
}
