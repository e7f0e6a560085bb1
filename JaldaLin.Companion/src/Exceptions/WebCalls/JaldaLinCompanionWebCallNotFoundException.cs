/*
 * Reports a web call that is no longer available, as a web call error.
 */
using System;

namespace JaldaLin.Companion.Exceptions.WebCalls
{
    public class JaldaLinCompanionWebCallNotFoundException : JaldaLinCompanionWebCallException
    {
        public JaldaLinCompanionWebCallNotFoundException() : this(default)
        { }

        public JaldaLinCompanionWebCallNotFoundException(string message) : this(message, default)
        { }

        /// <summary>
        /// A null message, including one from the parameterless constructor, becomes this text.
        /// </summary>
        public JaldaLinCompanionWebCallNotFoundException(string message, Exception innerException) : base(message ?? "The web call is no longer available.", innerException)
        { }
    }
}
