/*
 * Base for file system errors. The lock token, inaccessible path and missing path exceptions
 * derive from it.
 */
using System;

namespace JaldaLin.Companion.Exceptions.FileSystem
{
    public class JaldaLinCompanionFileSystemException : JaldaLinCompanionException
    {
        public JaldaLinCompanionFileSystemException() : this(default)
        { }

        public JaldaLinCompanionFileSystemException(string message) : this(message, default)
        { }

        /// <summary>
        /// Null messages are replaced here. Each subtype passes its own non-null default text, so
        /// that text reaches the base untouched.
        /// </summary>
        public JaldaLinCompanionFileSystemException(string message, Exception innerException) : base(message ?? "A file system error has occured.", innerException)
        { }
    }
}
