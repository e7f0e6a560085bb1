/*
 * Base for launcher errors. The hash, action set and unrecoverable exceptions derive from it.
 */
using System;

namespace JaldaLin.Companion.Exceptions.Launcher
{
    public class JaldaLinCompanionLauncherException : JaldaLinCompanionException
    {
        /// <summary>
        /// Calls the companion base's parameterless constructor and so bypasses the generic
        /// fallback text below.
        /// </summary>
        public JaldaLinCompanionLauncherException()
        { }

        public JaldaLinCompanionLauncherException(string message) : this(message, default)
        { }

        public JaldaLinCompanionLauncherException(string message, Exception innerException) : base(message ?? "A generic error has occurred.", innerException)
        { }
    }
}
