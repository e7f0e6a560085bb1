#region Using Directives

using JaldaLin.Validations.FluentValidations.Results;

#endregion

namespace JaldaLin.Validations.FluentValidations.Validators
{
    /// <summary>
    /// Interface to provides abstraction over <see cref="DictionaryValueValidatorAdapter{T,TValue}"/>
    /// </summary>
    public interface IDictionaryValueValidatorAdapter
    {
        /// <summary>
        /// Gets the <see cref="IValidator"/> instance.
        /// </summary>
        IValidator Validator { get; }
    }
}
