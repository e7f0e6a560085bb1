#region Using Directives

using System.Reflection;

#endregion

namespace JaldaLin.Validations.FluentValidations.Validators
{
    /// <summary>
    /// Interface to provides abstraction over <see cref="ComparisonValidatorBase"/>
    /// </summary>
    public interface IComparisonValidator : IPropertyValidator
    {
        /// <summary>
        ///  The comparison that was used.
        /// </summary>
        Comparison Comparison { get; }

        /// <summary>
        ///  The property that was used to perform the comparison, if <see langword="this" /> is a <see cref="CompareValidator{T}"/> instance.
        /// </summary>
        MemberInfo? MemberToCompare { get; }

        /// <summary>
        /// The value that was used to perform the comparison, if <see langword="this" /> is a <see cref="ComparePropertyValidator{T}"/> instance.
        /// </summary>
        object? ValueToCompare { get; }
    }
}
