/*
 * Signals a file lock token that is not valid, as a file system error. The constructors chain with
 * null defaults to the two-argument form.
 */
using System;

namespace JaldaLin.Companion.Exceptions.FileSystem
{
    /// <summary>
    /// Catching JaldaLinCompanionFileSystemException also catches this type.
    /// </summary>
    public class JaldaLinCompanionFileSystemLockTokenInvalidException : JaldaLinCompanionFileSystemException
    {
        public JaldaLinCompanionFileSystemLockTokenInvalidException() : this(default)
        { }

        public JaldaLinCompanionFileSystemLockTokenInvalidException(string message) : this(message, default)
        { }

        /// <summary>
        /// This text is substituted before the base call, so the base's generic file system text is
        /// never used for this type.
        /// </summary>
        public JaldaLinCompanionFileSystemLockTokenInvalidException(string message, Exception innerException) : base(message ?? "The requested file lock token is invalid.", innerException)
        { }
    }
}
