/*
 * Carries the errors returned by a remote service and builds its message from them. The array
 * constructor flattens the errors into one message through the string constructor, then keeps the
 * array in Errors.
 */
using System;
using System.Linq;
using JaldaLin.Validations.Errors;
using JaldaLin.Validations.Rules;

namespace JaldaLin.Companion.Exceptions.WebCalls
{
    public class JaldaLinCompanionWebCallRemoteServiceException : JaldaLinCompanionWebCallException
    {
        /// <summary>
        /// The cast to string picks the string overload, because a bare default would be ambiguous
        /// between the string and error array constructors.
        /// </summary>
        public JaldaLinCompanionWebCallRemoteServiceException() : this(default(string))
        { }

        /// <summary>
        /// Example: a ValidationError with rule messages "A" and "B", followed by a plain error
        /// "C", gives the message "A. B. C".
        /// </summary>
        public JaldaLinCompanionWebCallRemoteServiceException(Error[] operationResultErrors) : this(ComposeErrorMessage(operationResultErrors))
        {
            Errors = operationResultErrors;
        }

        public JaldaLinCompanionWebCallRemoteServiceException(string message) : this(message, default)
        { }

        public JaldaLinCompanionWebCallRemoteServiceException(string message, Exception innerException) : base(message ?? "The remote service failed with an error.", innerException)
        { }

        public Error[] Errors { get; set; }

        private static string ComposeErrorMessage(Error[] operationResultErrors)
        {
            // A null or empty array yields null, so the remote-service fallback text becomes the
            // message.
            if (operationResultErrors?.Length is not > 0)
            {
                return null;
            }

            return string.Join(". ", operationResultErrors.SelectMany(error => error is ValidationError validationError ? validationError.ValidationRules.Select(rule => rule.Message) : new[] { error.Message }));
        }
    }
}
