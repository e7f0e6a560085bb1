/*
 * Signals that a dependent action failed, as a launcher error.
 */
using System;

namespace JaldaLin.Companion.Exceptions.Launcher
{
    /// <summary>
    /// Catching JaldaLinCompanionLauncherException also catches this type.
    /// </summary>
    public class JaldaLinCompanionDependentActionFailedLauncherException : JaldaLinCompanionLauncherException
    {
        /// <summary>
        /// Goes through the parameterless launcher constructor, which does not chain to the message
        /// overloads, so the fallback text below is not applied.
        /// </summary>
        public JaldaLinCompanionDependentActionFailedLauncherException()
        { }

        public JaldaLinCompanionDependentActionFailedLauncherException(string message) : this(message, default)
        { }

        public JaldaLinCompanionDependentActionFailedLauncherException(string message, Exception innerException) : base(message ?? "A dependent action has failed.", innerException)
        { }
    }
}
