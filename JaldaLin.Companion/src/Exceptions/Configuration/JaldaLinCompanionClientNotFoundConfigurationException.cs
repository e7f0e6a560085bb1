/*
 * Signals that a requested client id is not registered, as a configuration error. Each constructor
 * funnels into the two-argument one, which applies the fallback text when the message is null.
 */
using System;

namespace JaldaLin.Companion.Exceptions.Configuration
{
    /// <summary>
    /// Catching JaldaLinCompanionConfigurationException also catches this type.
    /// </summary>
    public class JaldaLinCompanionClientNotFoundConfigurationException : JaldaLinCompanionConfigurationException
    {
        /// <summary>
        /// The argument is a null string, so the client-not-found text becomes the message.
        /// </summary>
        public JaldaLinCompanionClientNotFoundConfigurationException() : this(default)
        { }

        public JaldaLinCompanionClientNotFoundConfigurationException(string message) : this(message, default)
        { }

        public JaldaLinCompanionClientNotFoundConfigurationException(string message, Exception innerException) : base(message ?? "The requested client id could not be located.", innerException)
        { }
    }
}
