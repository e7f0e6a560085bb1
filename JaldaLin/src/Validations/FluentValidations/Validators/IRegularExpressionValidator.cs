namespace JaldaLin.Validations.FluentValidations.Validators
{
    /// <summary>
    /// Defines a validator that checks whether a property value matches a regular expression.
    /// </summary>
    public interface IRegularExpressionValidator : IPropertyValidator
    {
        /// <summary>
        /// Gets the regular expression pattern.
        /// </summary>
        string Expression { get; }
    }
}
