/*
 * Reports that a key is absent from the configuration file. The one-argument and parameterless
 * constructors pass null down, so the two-argument constructor sets the final message.
 */
using System;

namespace JaldaLin.Companion.Exceptions.Configuration
{
    /// <summary>
    /// Catching JaldaLinCompanionConfigurationException also catches this type.
    /// </summary>
    public class JaldaLinCompanionKeyNotFoundConfigurationException : JaldaLinCompanionConfigurationException
    {
        public JaldaLinCompanionKeyNotFoundConfigurationException() : this(default)
        { }

        public JaldaLinCompanionKeyNotFoundConfigurationException(string message) : this(message, default)
        { }

        /// <summary>
        /// A null message falls back to the key-not-found text before it reaches the configuration
        /// base.
        /// </summary>
        public JaldaLinCompanionKeyNotFoundConfigurationException(string message, Exception innerException) : base(message ?? "The requested key could not be located in the configuration file.", innerException)
        { }
    }
}
