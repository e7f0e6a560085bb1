/*
 * Reports a failed file hash check as a launcher error.
 */
using System;

namespace JaldaLin.Companion.Exceptions.Launcher
{
    /// <summary>
    /// Catching JaldaLinCompanionLauncherException also catches this hash check failure.
    /// </summary>
    public class JaldaLinCompanionInvalidFileHashException : JaldaLinCompanionLauncherException
    {
        /// <summary>
        /// The parameterless base chain skips the two-argument constructor, so the hash failure
        /// text below is used only through the other constructors.
        /// </summary>
        public JaldaLinCompanionInvalidFileHashException()
        { }

        public JaldaLinCompanionInvalidFileHashException(string message) : this(message, default)
        { }

        public JaldaLinCompanionInvalidFileHashException(string message, Exception innerException) : base(message ?? "The file hash check has failed.", innerException)
        { }
    }
}
