/*
 * Signals a web request in an invalid state, as a web call error.
 */
using System;

namespace JaldaLin.Companion.Exceptions.WebCalls
{
    public class JaldaLinCompanionWebCallInvalidStateException : JaldaLinCompanionWebCallException
    {
        public JaldaLinCompanionWebCallInvalidStateException() : this(default)
        { }

        public JaldaLinCompanionWebCallInvalidStateException(string message) : this(message, default)
        { }

        /// <summary>
        /// The constructors chain with null defaults, so this text is used whenever no message is
        /// given.
        /// </summary>
        public JaldaLinCompanionWebCallInvalidStateException(string message, Exception innerException) : base(message ?? "A web request was found in an invalid state.", innerException)
        { }
    }
}
