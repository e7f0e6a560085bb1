/*
 * Reports a fatal launcher error.
 */
using System;

namespace JaldaLin.Companion.Exceptions.Launcher
{
    /// <summary>
    /// Catching JaldaLinCompanionLauncherException also catches this type.
    /// </summary>
    public class JaldaLinCompanionLauncherUnrecoverableException : JaldaLinCompanionLauncherException
    {
        /// <summary>
        /// The parameterless chain stays on parameterless base constructors, so the fatal-error
        /// text below is used only when a message overload is called.
        /// </summary>
        public JaldaLinCompanionLauncherUnrecoverableException()
        { }

        public JaldaLinCompanionLauncherUnrecoverableException(string message) : this(message, default)
        { }

        public JaldaLinCompanionLauncherUnrecoverableException(string message, Exception innerException) : base(message ?? "A fatal error was encountered.", innerException)
        { }
    }
}
