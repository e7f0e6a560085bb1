/*
 * Signals that a mutex could not be acquired. It sits directly under the companion base.
 */
using System;

namespace JaldaLin.Companion.Exceptions.Platform
{
    public class JaldaLinCompanionPlatformMutexCouldNotBeAcquiredException : JaldaLinCompanionException
    {
        /// <summary>
        /// Calls the companion base's parameterless constructor, so the fallback text is not
        /// applied.
        /// </summary>
        public JaldaLinCompanionPlatformMutexCouldNotBeAcquiredException()
        { }

        public JaldaLinCompanionPlatformMutexCouldNotBeAcquiredException(string message) : this(message, default)
        { }

        public JaldaLinCompanionPlatformMutexCouldNotBeAcquiredException(string message, Exception innerException) : base(message ?? "The mutex could not be acquired.", innerException)
        { }
    }
}
