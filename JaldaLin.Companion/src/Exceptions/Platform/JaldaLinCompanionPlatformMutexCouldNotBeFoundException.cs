/*
 * Reports that a mutex could not be found, as a direct subtype of the companion base.
 */
using System;

namespace JaldaLin.Companion.Exceptions.Platform
{
    public class JaldaLinCompanionPlatformMutexCouldNotBeFoundException : JaldaLinCompanionException
    {
        /// <summary>
        /// Not chained to the overloads here, so the null-message fallback happens only through
        /// them.
        /// </summary>
        public JaldaLinCompanionPlatformMutexCouldNotBeFoundException()
        { }

        public JaldaLinCompanionPlatformMutexCouldNotBeFoundException(string message) : this(message, default)
        { }

        public JaldaLinCompanionPlatformMutexCouldNotBeFoundException(string message, Exception innerException) : base(message ?? "The mutex could not be found.", innerException)
        { }
    }
}
