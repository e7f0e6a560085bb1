/*
 * Signals an invalid toast notification id, as a toast notification error. Its constructors chain
 * with null defaults.
 */
using System;

namespace JaldaLin.Companion.Exceptions.HostUiNotification
{
    /// <summary>
    /// Catching JaldaLinCompanionToastNotificationException also catches this type.
    /// </summary>
    public class JaldaLinCompanionToastNotificationInvalidIdException : JaldaLinCompanionToastNotificationException
    {
        public JaldaLinCompanionToastNotificationInvalidIdException() : this(default)
        { }

        public JaldaLinCompanionToastNotificationInvalidIdException(string message) : this(message, default)
        { }

        /// <summary>
        /// Example: to pass only an inner exception, the caller gives a null message here, which
        /// yields the invalid-id text with the cause attached.
        /// </summary>
        public JaldaLinCompanionToastNotificationInvalidIdException(string message, Exception innerException) : base(message ?? "The toast notification id is invalid.", innerException)
        { }
    }
}
