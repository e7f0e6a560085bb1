/*
 * Abstract root of the Companion exceptions; it fills in a generic message when none is given and
 * passes message and inner exception to JaldaLinBaseException.
 */
using System;
using JaldaLin.Exceptions;

namespace JaldaLin.Companion.Exceptions;

public abstract class JaldaLinCompanionException : JaldaLinBaseException
{
    /// <summary>
    /// Chains through both overloads, so the generic default message is used.
    /// </summary>
    protected JaldaLinCompanionException()
        : this(null) { }
    
    protected JaldaLinCompanionException(
            string? message)
        : this(message,
               null) { }

    protected JaldaLinCompanionException(
            string? message,
            Exception? innerException)
        : base(message == null ? "A generic exception has occurred in JaldaLin Companion." : message,
               innerException) { }
}
