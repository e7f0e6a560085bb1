#region Using Directives

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JaldaLin.Validations.FluentValidations.Resources;
using JaldaLin.Validations.FluentValidations.Results;

#endregion

namespace JaldaLin.Validations.FluentValidations.Validators
{
    /// <summary>
    /// Defines a validator for a particular property.
    /// </summary>
    public interface IPropertyValidator
    {
        /// <summary>
        /// Performs validation using the specified context.
        /// </summary>
        /// <param name="context">Validation Context</param>
        IEnumerable<ValidationFailure> Validate(PropertyValidatorContext context);

        /// <summary>
        /// Performs validation asynchronously using the specified context.
        /// </summary>
        /// <param name="context">Validation Context</param>
        Task<IEnumerable<ValidationFailure>> ValidateAsync(PropertyValidatorContext context);

        /// <summary>
        /// Returns whether this validator can execute asynchronously.
        /// </summary>
        bool IsAsync { get; }

        /// <summary>
        /// Gets and sets custom state associated with this validator.
        /// </summary>
        Func<object, object>? CustomStateProvider { get; set; }

        /// <summary>
        /// Additional arguments that should be added to the final formatted message.
        /// </summary>
        ICollection<Func<object, object?, object?>> CustomMessageFormatArguments { get; }

        /// <summary>
        /// Gets and sets the error message to use when validation fails
        /// </summary>
        IStringSource ErrorMessageSource { get; set; }
    }
}
