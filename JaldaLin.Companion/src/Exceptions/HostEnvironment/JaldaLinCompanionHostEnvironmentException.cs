/*
 * Base for host environment errors. The invalid process id and missing variable exceptions derive
 * from it.
 */
using System;

namespace JaldaLin.Companion.Exceptions.HostEnvironment
{
    public class JaldaLinCompanionHostEnvironmentException : JaldaLinCompanionException
    {
        /// <summary>
        /// Calls the base's parameterless constructor, so the fallback text below is not applied
        /// here.
        /// </summary>
        public JaldaLinCompanionHostEnvironmentException()
        { }

        public JaldaLinCompanionHostEnvironmentException(string message) : this(message, default)
        { }

        public JaldaLinCompanionHostEnvironmentException(string message, Exception innerException) : base(message ?? "A generic host environment error has occurred.", innerException)
        { }
    }
}
