using System;
using Autofac;

namespace JaldaLin.Application.Ioc
{
    /// <summary>
    /// Autofac Unit of Work scope uses Call Context to convery information between nested scopes.
    /// </summary>
    /// <remarks>
    /// This tpye is no longer used in the new Autofac world, but it is to be present to provide support for existing
    /// call context based scoping whilst it takes place, in particular whilst the framework is used in .NET 4.5 v1 projects.
    /// </remarks>
    [Serializable]
    internal class CallContextScopeContainer : MarshalByRefObject
    {
        /// <summary>
        /// The key under which the current container is placed in the call context.
        /// </summary>
        public const string CallContextKey = "JaldaLinUnitOfWorkCallContextScopeKey";

        /// <summary>
        /// Gets or sets the request scope.
        /// </summary>
        /// <value>
        /// The request scope.
        /// </value>
        public ILifetimeScope RequestScope { get; set; }

        /// <summary>
        /// Gets or sets the previous (outer)scope container.
        /// </summary>
        /// <value>
        /// The previous scope container.
        /// </value>
        public CallContextScopeContainer PreviousScopeContainer { get; set; }
    }
}
