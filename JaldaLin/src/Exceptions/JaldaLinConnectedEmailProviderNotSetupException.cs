/*
 * Exception raised when no email connector is set up; a null message falls back to the default
 * text.
 */
using System;

namespace JaldaLin.Exceptions
{
    public class JaldaLinConnectedEmailProviderNotSetupException : JaldaLinBaseException
    {
        public JaldaLinConnectedEmailProviderNotSetupException(string message = null, Exception innerException = null)
            : base(message ?? "Email connector is not setup.", innerException)
        { 
        }
    }
}
