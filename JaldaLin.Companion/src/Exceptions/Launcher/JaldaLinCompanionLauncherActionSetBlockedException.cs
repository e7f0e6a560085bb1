/*
 * Signals that a condition blocked an action set from running, as a launcher error.
 */
using System;

namespace JaldaLin.Companion.Exceptions.Launcher
{
    /// <summary>
    /// Catching JaldaLinCompanionLauncherException also catches this type.
    /// </summary>
    public class JaldaLinCompanionLauncherActionSetBlockedException : JaldaLinCompanionLauncherException
    {
        /// <summary>
        /// Chains to the parameterless launcher constructor rather than to the overloads here, so
        /// it does not set the blocked text.
        /// </summary>
        public JaldaLinCompanionLauncherActionSetBlockedException()
        { }

        public JaldaLinCompanionLauncherActionSetBlockedException(string message) : this(message, default)
        { }

        /// <summary>
        /// A null message passed explicitly does get the blocked text.
        /// </summary>
        public JaldaLinCompanionLauncherActionSetBlockedException(string message, Exception innerException) : base(message ?? "A condition blocked the execution of the action set.", innerException)
        { }
    }
}
