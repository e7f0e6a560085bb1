using JaldaLin.Ioc;
using System;

namespace JaldaLin.Application.Ioc
{
    /// <summary>
    /// .NET Application-specific Ioc Container for JaldaLin Applications.
    /// </summary>
    public interface IApplicationComponentContainer : IComponentContainer
    {
        /// <summary>
        /// Builds an Unit-Of-Work for general purpose components; as an example, this could be used to setup a web
        /// request-specific scope. 
        /// </summary>
        /// <remarks>
        /// The current IOC container after the scope is created no longer supports registering new abstractions, after
        /// a UoW has been created.
        /// </remarks>
        IUnitOfWorkScope Build();
    }

    /// <summary>
    /// Represents a class that manages scoped IOC components.
    /// </summary>
    public interface IUnitOfWorkScope : IComponentResolver, IDisposable
    {
        /// <summary>>
        /// Creates an new UnitOfWork linked to the current scope.
        /// </summary>
        /// <remarks>
        /// This method can be nested creating nested scopes.
        /// </remarks>
        /// <returns></returns>
        IUnitOfWorkScope CreateUnitOfWork();
    }
}
