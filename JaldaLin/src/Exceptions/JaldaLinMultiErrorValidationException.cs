/*
 * Gathers several validation failures into one exception. The array constructor renders them into
 * the message with Environment.NewLine and keeps them in Errors, which Messages and the instance
 * BuildErrorMessage read again later.
 */
using JaldaLin.Validations.FluentValidations.Results;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldaLin.Exceptions
{
    public class JaldaLinMultiErrorValidationException : JaldaLinGenericValidationException
    {
        public JaldaLinMultiErrorValidationException()
        {
        }

        public JaldaLinMultiErrorValidationException(string message)
            : this(message, null)
        {
        }

        public JaldaLinMultiErrorValidationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// The errors argument must be non-null, because the message is built before the body runs
        /// and Select throws on null. For example, failures "A" and "B" give "Validation failed: ",
        /// a newline, "   -- A", a newline and "   -- B".
        /// </summary>
        public JaldaLinMultiErrorValidationException(ValidationFailure[] errors, string shortDescription = default)
            : this(BuildErrorMessage(Environment.NewLine, errors))
        {
            ShortDescription = shortDescription;
            Errors = errors;
        }

        public string ShortDescription { get; set; }

        public ValidationFailure[] Errors { get; set; }

        public string BuildErrorMessage(string lineBreak)
        {
            return BuildErrorMessage(lineBreak, Errors);
        }

        /// <summary>
        /// When Errors is null, as after the message-only constructors, this returns an empty array
        /// instead of throwing.
        /// </summary>
        public string[] Messages { get => (Errors ?? Array.Empty<ValidationFailure>()).Select(e => e.ErrorMessage).ToArray(); }

        static string BuildErrorMessage(string lineBreak, IEnumerable<ValidationFailure> errors)
        {
            return $"Validation failed: {lineBreak}" + string.Join(lineBreak, errors.Select(x => $"   -- {x.ErrorMessage}"));
        }
    }
}
