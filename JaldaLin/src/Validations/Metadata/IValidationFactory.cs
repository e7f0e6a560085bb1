#region Using Directives

using JaldaLin.Validations.FluentValidations;

#endregion

namespace JaldaLin.Validations.Metadata
{
    /// <summary>
    /// Interface for validation factories required no additional parameters.
    /// </summary>
    /// <typeparam name="TEntity">The type of the entity.</typeparam>
    public interface IValidationFactory<in TEntity>
        where TEntity : class
    {
        /// <summary>
        /// Returns an <see cref="IValidator{T}"/> instance.
        /// </summary>
        /// <returns>
        /// An <see cref="IValidator{T}"/> instance.
        /// </returns>
        IValidator<TEntity> GetEntityValidators();
    }
}
