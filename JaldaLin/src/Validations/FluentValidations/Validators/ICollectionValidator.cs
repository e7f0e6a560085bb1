#region Using Directives

using System;

#endregion

namespace JaldaLin.Validations.FluentValidations.Validators
{
    /// <summary>
    /// Interface to provide abstraction over <see cref="ICollectionEntryValidationRule"/>
    /// </summary>
    public interface ICollectionValidator
    {
        /// <summary>
        /// All keys that have been used.
        /// </summary>
        object[] Keys { get; }

        /// <summary>
        /// Gets the type of the value.
        /// </summary>
        Type ValueType { get; }

        /// <summary>
        /// Gets the key type.
        /// </summary>
        Type KeyType { get; }
    }
}
