/*
 * Base for host extension errors. The invalid id and invalid state exceptions derive from it.
 */
using System;

namespace JaldaLin.Companion.Exceptions.HostExtensions
{
    public class JaldaLinCompanionHostExtensionException : JaldaLinCompanionException
    {
        public JaldaLinCompanionHostExtensionException() : this(default)
        { }

        public JaldaLinCompanionHostExtensionException(string message) : this(message, default)
        { }

        /// <summary>
        /// A null message is swapped for the generic host extension text before it reaches the
        /// companion base.
        /// </summary>
        public JaldaLinCompanionHostExtensionException(string message, Exception innerException) : base(message ?? "A generic error concerning a host extension has occured.", innerException)
        { }
    }
}
