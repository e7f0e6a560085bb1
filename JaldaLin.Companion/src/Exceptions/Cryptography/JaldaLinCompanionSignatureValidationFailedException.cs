/*
 * Signals a failed tamper protection check, using a default text for a null message before handing
 * it to the JaldaLinCompanionException base.
 */
using System;

namespace JaldaLin.Companion.Exceptions.Cryptography;

public class JaldaLinCompanionSignatureValidationFailedException : JaldaLinCompanionException
{
    public JaldaLinCompanionSignatureValidationFailedException() { }
        
    /// <summary>
    /// Forwards with a null inner exception, so a null message still gets the default text.
    /// </summary>
    public JaldaLinCompanionSignatureValidationFailedException(
            string? message)
        : this(message,
               null) { }

    public JaldaLinCompanionSignatureValidationFailedException(
            string? message,
            Exception? innerException)
        : base(message == null ? "The tamper protection check did not pass." : message,
               innerException) { }
}
