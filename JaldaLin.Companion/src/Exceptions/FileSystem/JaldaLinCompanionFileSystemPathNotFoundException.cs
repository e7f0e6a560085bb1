/*
 * Reports a missing file system path. Its constructors pass null defaults down to the two-argument
 * one, which supplies the not-found text.
 */
using System;

namespace JaldaLin.Companion.Exceptions.FileSystem
{
    /// <summary>
    /// Catching JaldaLinCompanionFileSystemException also catches this type.
    /// </summary>
    public class JaldaLinCompanionFileSystemPathNotFoundException : JaldaLinCompanionFileSystemException
    {
        public JaldaLinCompanionFileSystemPathNotFoundException() : this(default)
        { }

        public JaldaLinCompanionFileSystemPathNotFoundException(string message) : this(message, default)
        { }

        /// <summary>
        /// When an inner exception is given, it stays attached, so the underlying cause is kept.
        /// </summary>
        public JaldaLinCompanionFileSystemPathNotFoundException(string message, Exception innerException) : base(message ?? "The file system path was not found.", innerException)
        { }
    }
}
