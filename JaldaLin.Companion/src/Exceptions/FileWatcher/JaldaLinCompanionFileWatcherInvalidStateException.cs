/*
 * Signals a file watcher found in an invalid state. Each constructor reaches the two-argument one,
 * which fills in the message and forwards to the watcher base.
 */
using System;

namespace JaldaLin.Companion.Exceptions.FileWatcher
{
    /// <summary>
    /// Catching JaldaLinCompanionFileWatcherException also catches this type.
    /// </summary>
    public class JaldaLinCompanionFileWatcherInvalidStateException : JaldaLinCompanionFileWatcherException
    {
        public JaldaLinCompanionFileWatcherInvalidStateException() : this(default)
        { }

        public JaldaLinCompanionFileWatcherInvalidStateException(string message) : this(message, default)
        { }

        /// <summary>
        /// Example: new JaldaLinCompanionFileWatcherInvalidStateException() passes null twice and
        /// ends with this text and no inner exception.
        /// </summary>
        public JaldaLinCompanionFileWatcherInvalidStateException(string message, Exception innerException) : base(message ?? "A file watcher was found in an invalid state.", innerException)
        { }
    }
}
