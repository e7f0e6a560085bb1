#region Using Directives

using JaldaLin.Validations.FluentValidations;

#endregion

namespace JaldaLin.Validations.Metadata
{
    /// <summary>
    /// Interface for validation factories required additional parameters (i.e. to get a list of enumeration values at runtime).
    /// </summary>
    /// <typeparam name="TEntity">The type of the entity.</typeparam>
    /// <typeparam name="TEntityParams">The type of the entity from which the parameter required to do validation.</typeparam>
    public interface IValidationFactoryWithExternalParams<in TEntity, in TEntityParams>
        where TEntity : class
        where TEntityParams : class
    {
        /// <summary>
        /// Gets the entity validators with extra parameters, which are required in some cases to initialize fluent rules.
        /// For example, DropDownList, which required Items collection is null, which is not serializable.
        /// </summary>
        /// <param name="entityParams">The entity parameters.</param>
        /// <returns>An <see cref="IValidator{T}"/> instance.</returns>
        IValidator<TEntity> GetEntityValidators(TEntityParams entityParams);
    }
}
