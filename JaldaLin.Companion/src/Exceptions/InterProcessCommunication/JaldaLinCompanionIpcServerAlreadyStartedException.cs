/*
 * Raised when an inter-process server already exists. It sits directly under the companion base,
 * so catching it needs this type or JaldaLinCompanionException.
 */
using System;

namespace JaldaLin.Companion.Exceptions.InterProcessCommunication
{
    public class JaldaLinCompanionIpcServerAlreadyStartedException : JaldaLinCompanionException
    {
        public JaldaLinCompanionIpcServerAlreadyStartedException() : this(default)
        { }

        public JaldaLinCompanionIpcServerAlreadyStartedException(string message) : this(message, default)
        { }

        /// <summary>
        /// Only a null message is replaced, and the inner exception is kept.
        /// </summary>
        public JaldaLinCompanionIpcServerAlreadyStartedException(string message, Exception innerException) : base(message ?? "An inter-process server already exists in the system.", innerException)
        { }
    }
}
