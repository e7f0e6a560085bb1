/*
 * Raised when a folder already has a file watcher set up. It derives from the file watcher base
 * and chains its constructors with null defaults.
 */
using System;

namespace JaldaLin.Companion.Exceptions.FileWatcher
{
    /// <summary>
    /// Catching JaldaLinCompanionFileWatcherException also catches this type.
    /// </summary>
    public class JaldaLinCompanionFileWatcherDuplicateException : JaldaLinCompanionFileWatcherException
    {
        public JaldaLinCompanionFileWatcherDuplicateException() : this(default)
        { }

        public JaldaLinCompanionFileWatcherDuplicateException(string message) : this(message, default)
        { }

        /// <summary>
        /// The duplicate-watcher text replaces only a null message. A message supplied by the
        /// caller is kept as is.
        /// </summary>
        public JaldaLinCompanionFileWatcherDuplicateException(string message, Exception innerException) : base(message ?? "A file watcher was already set up to monitor the folder.", innerException)
        { }
    }
}
