/*
 * Reports that a requested file watcher could not be found. Its constructors chain with null
 * defaults into the two-argument form.
 */
using System;

namespace JaldaLin.Companion.Exceptions.FileWatcher
{
    /// <summary>
    /// Catching JaldaLinCompanionFileWatcherException also catches this type.
    /// </summary>
    public class JaldaLinCompanionFileWatcherNotFoundException : JaldaLinCompanionFileWatcherException
    {
        public JaldaLinCompanionFileWatcherNotFoundException() : this(default)
        { }

        public JaldaLinCompanionFileWatcherNotFoundException(string message) : this(message, default)
        { }

        /// <summary>
        /// The text is substituted here, so the base's generic watcher text is never reached for
        /// this type.
        /// </summary>
        public JaldaLinCompanionFileWatcherNotFoundException(string message, Exception innerException) : base(message ?? "The requested file watcher could not be found.", innerException)
        { }
    }
}
