/*
 * Reports a toast notification in an invalid state. Each shorter constructor passes null down, so
 * the two-argument one decides the message.
 */
using System;

namespace JaldaLin.Companion.Exceptions.HostUiNotification
{
    /// <summary>
    /// Catching JaldaLinCompanionToastNotificationException also catches this type.
    /// </summary>
    public class JaldaLinCompanionToastNotificationInvalidStateException : JaldaLinCompanionToastNotificationException
    {
        public JaldaLinCompanionToastNotificationInvalidStateException() : this(default)
        { }

        public JaldaLinCompanionToastNotificationInvalidStateException(string message) : this(message, default)
        { }

        /// <summary>
        /// The inner exception is forwarded unchanged to the toast base.
        /// </summary>
        public JaldaLinCompanionToastNotificationInvalidStateException(string message, Exception innerException) : base(message ?? "A toast notification is in an invalid state.", innerException)
        { }
    }
}
