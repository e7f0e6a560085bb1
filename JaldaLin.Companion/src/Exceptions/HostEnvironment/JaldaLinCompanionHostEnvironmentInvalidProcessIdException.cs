/*
 * Signals that no process matches a given process id, as a host environment error.
 */
using System;

namespace JaldaLin.Companion.Exceptions.HostEnvironment
{
    /// <summary>
    /// Catching JaldaLinCompanionHostEnvironmentException also catches this type.
    /// </summary>
    public class JaldaLinCompanionHostEnvironmentInvalidProcessIdException : JaldaLinCompanionHostEnvironmentException
    {
        /// <summary>
        /// Chains to the parameterless host environment constructor, which also skips its own
        /// fallback. The missing-process text therefore applies only through the one- and
        /// two-argument constructors.
        /// </summary>
        public JaldaLinCompanionHostEnvironmentInvalidProcessIdException()
        { }

        public JaldaLinCompanionHostEnvironmentInvalidProcessIdException(string message) : this(message, default)
        { }

        public JaldaLinCompanionHostEnvironmentInvalidProcessIdException(string message, Exception innerException) : base(message ?? "The process identified by the process id could not be found.", innerException)
        { }
    }
}
