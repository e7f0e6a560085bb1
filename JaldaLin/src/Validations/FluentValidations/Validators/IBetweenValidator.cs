#region Using Directives

using System;

#endregion

namespace JaldaLin.Validations.FluentValidations.Validators
{
    /// <summary>
    /// Interface to provides abstraction over <see cref="BetweenValidator{T}"/>
    /// </summary>
    public interface IBetweenValidator : IPropertyValidator
    {
        /// <summary>
        /// Gets the inclusive lower-bound used in the comparison.
        /// </summary>
        IComparable? From { get; }

        /// <summary>
        /// Gets the inclusive upper-bound used in the comparison.
        /// </summary>
        IComparable? To { get; }
    }
}
