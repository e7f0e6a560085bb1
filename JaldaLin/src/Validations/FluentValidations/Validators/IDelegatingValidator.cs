namespace JaldaLin.Validations.FluentValidations.Validators
{
    /// <summary>
    /// Defines a validator that may delegate to an inner validator.
    /// </summary>
    public interface IDelegatingValidator : IPropertyValidator
    {
        /// <summary>
        /// Gets the inner validator.
        /// </summary>
        IPropertyValidator InnerValidator { get; }

        /// <summary>
        /// Receives the instance as a plain object; implementations must cast it to the type they
        /// expect.
        /// </summary>
        bool CheckCondition(object instance);
    }
}
