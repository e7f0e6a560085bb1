/*
 * Base for web call errors. The invalid state, not-found and remote service exceptions derive from
 * it.
 */
using System;

namespace JaldaLin.Companion.Exceptions.WebCalls
{
    public class JaldaLinCompanionWebCallException : JaldaLinCompanionException
    {
        public JaldaLinCompanionWebCallException() : this(default)
        { }

        public JaldaLinCompanionWebCallException(string message) : this(message, default)
        { }

        /// <summary>
        /// A null message becomes the generic web call text.
        /// </summary>
        public JaldaLinCompanionWebCallException(string message, Exception innerException) : base(message ?? "An error has occured during a web call.", innerException)
        { }
    }
}
