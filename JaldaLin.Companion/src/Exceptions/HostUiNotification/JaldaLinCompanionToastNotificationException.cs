/*
 * Base for toast notification errors. The invalid id and invalid state toast exceptions derive
 * from it.
 */
using System;

namespace JaldaLin.Companion.Exceptions.HostUiNotification
{
    public class JaldaLinCompanionToastNotificationException : JaldaLinCompanionException
    {
        public JaldaLinCompanionToastNotificationException() : this(default)
        { }

        public JaldaLinCompanionToastNotificationException(string message) : this(message, default)
        { }

        /// <summary>
        /// A null message, including one from the parameterless constructor, becomes the generic
        /// toast text.
        /// </summary>
        public JaldaLinCompanionToastNotificationException(string message, Exception innerException) : base(message ?? "A generic toast notification error has occured.", innerException)
        { }
    }
}
