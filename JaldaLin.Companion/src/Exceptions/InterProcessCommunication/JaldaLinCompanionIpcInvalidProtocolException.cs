/*
 * Signals an inter-process message that failed on protocol grounds. It derives straight from the
 * companion base rather than from a shared inter-process base.
 */
using System;

namespace JaldaLin.Companion.Exceptions.InterProcessCommunication
{
    public class JaldaLinCompanionIpcInvalidProtocolException : JaldaLinCompanionException
    {
        public JaldaLinCompanionIpcInvalidProtocolException() : this(default)
        { }

        public JaldaLinCompanionIpcInvalidProtocolException(string message) : this(message, default)
        { }

        /// <summary>
        /// A null message becomes the invalid-protocol text.
        /// </summary>
        public JaldaLinCompanionIpcInvalidProtocolException(string message, Exception innerException) : base(message ?? "An inter-process message failed due to an invalid protocol.", innerException)
        { }
    }
}
