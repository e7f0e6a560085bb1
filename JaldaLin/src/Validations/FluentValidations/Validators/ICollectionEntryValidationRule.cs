#region Using Directives

using System;
using JaldaLin.Validations.FluentValidations.Results;

#endregion

namespace JaldaLin.Validations.FluentValidations.Validators
{
    /// <summary>
    /// Used to provide access to a specific <see cref="ValidationRule{T,TProperty}"/> rule for a specific key.
    /// </summary>
    public interface ICollectionEntryValidationRule
    {
        /// <summary>
        /// The key associated with this instance.
        /// </summary>
        object Key { get; }

        /// <summary>
        /// Gets the type of the value.
        /// </summary>
        Type ValueType { get; }

        /// <summary>
        /// Gets the type of the key.
        /// </summary>
        Type KeyType { get; }
    }
}
