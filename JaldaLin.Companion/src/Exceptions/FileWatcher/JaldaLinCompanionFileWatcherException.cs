/*
 * Base for file watcher errors. The duplicate, invalid state and not-found watcher exceptions
 * derive from it.
 */
using System;

namespace JaldaLin.Companion.Exceptions.FileWatcher
{
    public class JaldaLinCompanionFileWatcherException : JaldaLinCompanionException
    {
        public JaldaLinCompanionFileWatcherException() : this(default)
        { }

        public JaldaLinCompanionFileWatcherException(string message) : this(message, default)
        { }

        /// <summary>
        /// A null message, as from the parameterless constructor, becomes the generic watcher text.
        /// </summary>
        public JaldaLinCompanionFileWatcherException(string message, Exception innerException) : base(message ?? "A generic file watcher error has occured.", innerException)
        { }
    }
}
