/*
 * Reports that the inter-process server did not respond in the allotted time, as a direct subtype
 * of the companion base.
 */
using System;

namespace JaldaLin.Companion.Exceptions.InterProcessCommunication
{
    public class JaldaLinCompanionIpcServerDoesNotExistException : JaldaLinCompanionException
    {
        public JaldaLinCompanionIpcServerDoesNotExistException() : this(default)
        { }

        public JaldaLinCompanionIpcServerDoesNotExistException(string message) : this(message, default)
        { }

        /// <summary>
        /// The parameterless constructor reaches here with nulls and ends with this timeout text.
        /// </summary>
        public JaldaLinCompanionIpcServerDoesNotExistException(string message, Exception innerException) : base(message ?? "The inter-process server did not respond in the allocated time.", innerException)
        { }
    }
}
