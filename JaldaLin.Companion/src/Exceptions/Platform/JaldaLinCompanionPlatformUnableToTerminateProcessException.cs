/*
 * Reports a process that could not be terminated, as a direct subtype of the companion base.
 */
using System;

namespace JaldaLin.Companion.Exceptions.Platform
{
    public class JaldaLinCompanionPlatformUnableToTerminateProcessException : JaldaLinCompanionException
    {
        /// <summary>
        /// Calls the base's parameterless constructor and so bypasses the fallback text below.
        /// </summary>
        public JaldaLinCompanionPlatformUnableToTerminateProcessException()
        { }

        public JaldaLinCompanionPlatformUnableToTerminateProcessException(string message) : this(message, default)
        { }

        public JaldaLinCompanionPlatformUnableToTerminateProcessException(string message, Exception innerException) : base(message ?? "Unable to terminate process.", innerException)
        { }
    }
}
