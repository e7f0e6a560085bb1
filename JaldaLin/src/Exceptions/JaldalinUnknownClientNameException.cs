using System;

namespace JaldaLin.Exceptions
{
    public class JaldalinUnknownClientNameException : JaldaLinBaseException
    {
        public JaldalinUnknownClientNameException() : this(null) { }
        public JaldalinUnknownClientNameException(string message) : this(message, null) { }
        /// <summary>
        /// Derives from JaldaLinBaseException, not the security family, so handlers for security
        /// failures do not catch it.
        /// </summary>
        public JaldalinUnknownClientNameException(string message, Exception innerException) : base(message ?? "The specified client name is not registered with JaldaLin.", innerException) { }
    }
}
