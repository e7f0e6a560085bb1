#region Using Directives

#endregion

namespace JaldaLin.Validations.FluentValidations.Validators
{
    /// <summary>
    /// Interface that provides access LengthValidator to do quick length checks.
    /// </summary>
    public interface ILengthValidator : IPropertyValidator
    {
        /// <summary>
        /// Gets the minimum length
        /// </summary>
        int Min { get; }

        /// <summary>
        /// Gets the maximum length
        /// </summary>
        int Max { get; }
    }
}
