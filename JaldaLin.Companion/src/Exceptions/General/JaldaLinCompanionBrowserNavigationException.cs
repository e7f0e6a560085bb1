/*
 * Raised when the JaldaLin servers cannot be reached during browser navigation. It sits directly
 * under the companion base exception.
 */
using System;

namespace JaldaLin.Companion.Exceptions.General
{
    public class JaldaLinCompanionBrowserNavigationException : JaldaLinCompanionException
    {
        public JaldaLinCompanionBrowserNavigationException() : this(default)
        { }

        public JaldaLinCompanionBrowserNavigationException(string message) : this(message, default)
        { }

        /// <summary>
        /// A null message falls back to the server-unreachable text. The inner exception carries
        /// the underlying cause.
        /// </summary>
        public JaldaLinCompanionBrowserNavigationException(string message, Exception innerException) : base(message ?? "Unable to reach the JaldaLin servers", innerException)
        { }
    }
}
