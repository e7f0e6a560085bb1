#region Using Directives

using System;

#endregion

namespace JaldaLin.Validations.Metadata
{
    /// <summary>
    /// Metadata interface that holds the business entity metadata. Used mainly on the client side.
    /// </summary>
    public interface IEntityMetadata
    {
        /// <summary>
        /// Gets the type of the entity.
        /// </summary>
        Type EntityType { get; }

        /// <summary>
        /// Gets the metadata of this entity. It cannot be null.
        /// </summary>
        EntityMetadata Metadata { get; }
    }
}
