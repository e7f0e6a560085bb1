/*
 * Reports a file system path that could not be accessed, as a file system error. It is built
 * through the usual null-defaulting constructor chain.
 */
using System;

namespace JaldaLin.Companion.Exceptions.FileSystem
{
    /// <summary>
    /// Catching JaldaLinCompanionFileSystemException also catches this type.
    /// </summary>
    public class JaldaLinCompanionFileSystemPathNotAccessibleException : JaldaLinCompanionFileSystemException
    {
        public JaldaLinCompanionFileSystemPathNotAccessibleException() : this(default)
        { }

        public JaldaLinCompanionFileSystemPathNotAccessibleException(string message) : this(message, default)
        { }

        /// <summary>
        /// The parameterless constructor arrives here with a null message and a null inner
        /// exception, so the accessibility text is used.
        /// </summary>
        public JaldaLinCompanionFileSystemPathNotAccessibleException(string message, Exception innerException) : base(message ?? "A file system path was not accessible.", innerException)
        { }
    }
}
