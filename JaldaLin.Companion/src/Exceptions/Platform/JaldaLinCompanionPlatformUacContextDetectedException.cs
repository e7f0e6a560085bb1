/*
 * Signals that UAC elevation was detected. It sits directly under the companion base.
 */
using System;

namespace JaldaLin.Companion.Exceptions.Platform
{
    public class JaldaLinCompanionPlatformUacContextDetectedException : JaldaLinCompanionException
    {
        /// <summary>
        /// Goes to the base's parameterless constructor, so this type's fallback text is not set.
        /// </summary>
        public JaldaLinCompanionPlatformUacContextDetectedException()
        { }

        public JaldaLinCompanionPlatformUacContextDetectedException(string message) : this(message, default)
        { }

        public JaldaLinCompanionPlatformUacContextDetectedException(string message, Exception innerException) : base(message ?? "UAC elevation detected.", innerException)
        { }
    }
}
