/*
 * Raised when a client id is registered a second time, as a configuration error. The shorter
 * constructors pass nulls down to the two-argument one.
 */
using System;

namespace JaldaLin.Companion.Exceptions.Configuration
{
    /// <summary>
    /// Catching JaldaLinCompanionConfigurationException also catches this type.
    /// </summary>
    public class JaldaLinCompanionDuplicateClientConfigurationException : JaldaLinCompanionConfigurationException
    {
        public JaldaLinCompanionDuplicateClientConfigurationException() : this(default)
        { }

        public JaldaLinCompanionDuplicateClientConfigurationException(string message) : this(message, default)
        { }

        /// <summary>
        /// A null message, for example from the parameterless constructor, is replaced by the
        /// duplicate-client text.
        /// </summary>
        public JaldaLinCompanionDuplicateClientConfigurationException(string message, Exception innerException) : base(message ?? "A client with the same id is already registered.", innerException)
        { }
    }
}
