/*
 * Reports an environment variable that could not be resolved, as a host environment error.
 */
using System;

namespace JaldaLin.Companion.Exceptions.HostEnvironment
{
    /// <summary>
    /// Catching JaldaLinCompanionHostEnvironmentException also catches this type.
    /// </summary>
    public class JaldaLinCompanionHostEnvironmentVariableNotFoundException : JaldaLinCompanionHostEnvironmentException
    {
        /// <summary>
        /// Uses the base's parameterless chain. The variable text below is applied only when one of
        /// the other constructors is called, even with a null message.
        /// </summary>
        public JaldaLinCompanionHostEnvironmentVariableNotFoundException()
        { }

        public JaldaLinCompanionHostEnvironmentVariableNotFoundException(string message) : this(message, default)
        { }

        public JaldaLinCompanionHostEnvironmentVariableNotFoundException(string message, Exception innerException) : base(message ?? "An environment variable could not be resolved.", innerException)
        { }
    }
}
