/*
 * Reports a bad site configuration as a security failure, since it derives from
 * JaldaLinSecurityException; constructors chain down, and a null message becomes "Invalid site
 * configuration."
 */
using System;

namespace JaldaLin.Exceptions
{
    public class JaldaLinInvalidSiteConfigurationException : JaldaLinSecurityException
    {
        public JaldaLinInvalidSiteConfigurationException() : this(null) { }
        public JaldaLinInvalidSiteConfigurationException(string message) : this(message, null) { }
        public JaldaLinInvalidSiteConfigurationException(string message, Exception innerException) : base(message ?? "Invalid site configuration.", innerException) { }
    }
}
