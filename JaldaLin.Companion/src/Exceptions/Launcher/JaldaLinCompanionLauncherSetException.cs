/*
 * Reports that an action set failed, as a launcher error.
 */
using System;

namespace JaldaLin.Companion.Exceptions.Launcher
{
    /// <summary>
    /// Catching JaldaLinCompanionLauncherException also catches this action set failure.
    /// </summary>
    public class JaldaLinCompanionLauncherSetException : JaldaLinCompanionLauncherException
    {
        /// <summary>
        /// Uses the parameterless base chain, so the action set text is applied only by the one-
        /// and two-argument constructors.
        /// </summary>
        public JaldaLinCompanionLauncherSetException()
        { }

        public JaldaLinCompanionLauncherSetException(string message) : this(message, default)
        { }

        public JaldaLinCompanionLauncherSetException(string message, Exception innerException) : base(message ?? "The action set has failed.", innerException)
        { }
    }
}
