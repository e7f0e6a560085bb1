/*
 * Base configuration error for the companion, derived from JaldaLinCompanionException. Its
 * constructors chain down to the two-argument one.
 */
using System;

namespace JaldaLin.Companion.Exceptions.Configuration
{
    public class JaldaLinCompanionConfigurationException : JaldaLinCompanionException
    {
        public JaldaLinCompanionConfigurationException() : this(default)
        { }

        public JaldaLinCompanionConfigurationException(string message) : this(message, default)
        { }

        /// <summary>
        /// Only a null message is replaced by the generic configuration text. The inner exception
        /// is passed through unchanged.
        /// </summary>
        public JaldaLinCompanionConfigurationException(string message, Exception innerException) : base(message ?? "A configuration error has occured.", innerException)
        { }
    }
}
