/*
 * Signals invalid configuration, replacing a null message with a reboot-or-reinstall default
 * before handing it to the JaldaLinCompanionException base.
 */
using System;

namespace JaldaLin.Companion.Exceptions.Configuration;

public class JaldaLinCompanionInvalidConfigurationException : JaldaLinCompanionException
{
    public JaldaLinCompanionInvalidConfigurationException() { }

    public JaldaLinCompanionInvalidConfigurationException(
            string? message)
        : this(message,
               null) { }

    /// <summary>
    /// Only null triggers the default text; an empty string is passed through unchanged.
    /// </summary>
    public JaldaLinCompanionInvalidConfigurationException(
            string? message,
            Exception? innerException)
        : base(message == null ?
               "Invalid configuration. Please reboot or reinstall the application." :
               message,
               innerException) { }
}
