using System;
using Autofac;
using JaldaLin.Ioc;

namespace JaldaLin.Application.Ioc
{
    /// <summary>
    /// Implementation of a unit of work scope.
    /// </summary>
    internal partial class AutofacUnitOfWorkScope<T> : IUnitOfWorkScope where T : ILifetimeScope
    {
        private readonly T _scope;

        /// <summary>
        /// Wraps the scope without taking ownership. Nothing here disposes it.
        /// </summary>
        internal AutofacUnitOfWorkScope(T scope)
        {
            _scope = scope;
        }

        /// <summary>
        /// Provides access to the contained Autofac <see cref="ILifetimeScope"/>
        /// </summary>
        public T Container => _scope;

        /// <summary>
        /// Resolves a type instance
        /// </summary>
        public TInterface Resolve<TInterface>() where TInterface : class
        {
            return _scope.Resolve<TInterface>();
        }

        public object Resolve(Type abstraction)
        {
            return _scope.Resolve(abstraction);
        }

        /// <summary>
        /// The child scope nests under this one, and the caller owns its lifetime. The result is
        /// typed as a plain ILifetimeScope whatever T is.
        /// </summary>
        public IUnitOfWorkScope CreateUnitOfWork()
        {
            var newScope = _scope.BeginLifetimeScope();

            return new AutofacUnitOfWorkScope<ILifetimeScope>(newScope);
        }
    }
}
