using Autofac;
using Autofac.Builder;
using Autofac.Core;
using JaldaLin.Ioc;
using JaldaLin.Validations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace JaldaLin.Application.Ioc
{
    /// <summary>
    /// Utility class that disposes contexts and managers after use.
    /// </summary>
    public class AutofacApplicationComponentContainer : IApplicationComponentContainer
    {
        /// <summary>
        /// Non-null until Build, which sets it to null; AssertValidBuilder uses that null to tell
        /// that registration is closed.
        /// </summary>
        private ContainerBuilder _currentBuilder;
        /// <summary>
        /// Null until the first Build; after that every Build returns this same scope.
        /// </summary>
        private IUnitOfWorkScope _rootScope;
        /// <summary>
        /// Holds every typed service seen by SetBinding and backs IsRegistered; only the keys are
        /// read.
        /// </summary>
        private Dictionary<Type, bool> _registeredAbstractions;
        private bool _isDisposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="AutofacApplicationComponentContainer"/> class.
        /// </summary>
        public AutofacApplicationComponentContainer()
        {
            _currentBuilder = new ContainerBuilder();
            _registeredAbstractions = new Dictionary<Type, bool>();
        }

        /// <summary>
        /// Returns whether an interface is currently registered with the container.
        /// </summary>
        /// <typeparam name="TInterface"></typeparam>
        /// <returns></returns>
        public bool IsRegistered<TInterface>()
        {
            // The builder check runs first, so this throws once the container is built and cannot
            // be queried then.
            AssertValidBuilder();
            return _registeredAbstractions.ContainsKey(typeof(TInterface));
        }

        /// <summary>
        /// Registers an implementation to itself to the container.
        /// </summary>
        /// <typeparam name="TImplementation"></typeparam>
        /// <param name="scope"></param>
        public void BindToSelf<TImplementation>(ComponentBindingScope scope = ComponentBindingScope.PerLifetimeScope) where TImplementation : class
        {
            AssertValidBuilder();
            // With no As call, Autofac exposes the implementation type itself as the service, so
            // IsRegistered reports the implementation type.
            SetBinding(_currentBuilder.RegisterType<TImplementation>(), scope);
        }

        /// <summary>
        /// Registers an implementation to itself to the container.
        /// </summary>
        /// <param name="implementationType"></param>
        /// <param name="scope"></param>
        public void BindToSelf(Type implementationType, ComponentBindingScope scope = ComponentBindingScope.PerLifetimeScope)
        {
            AssertValidBuilder();
            SetBinding(_currentBuilder.RegisterType(implementationType), scope);
        }

        /// <summary>
        /// Registers an abstraction that shall be resolved using an implementation factory.
        /// </summary>
        /// <typeparam name="TInterface"></typeparam>
        /// <param name="factory"></param>
        /// <param name="scope"></param>
        public void BindToFactory<TInterface>(Func<IComponentResolver, TInterface> factory, ComponentBindingScope scope = ComponentBindingScope.PerLifetimeScope) where TInterface : class
        {
            // The factory is checked before the builder state, so a null factory throws an
            // argument error even after Build.
            Requires.NotNull(factory, nameof(factory));
            AssertValidBuilder();
            // The lambda runs at each activation, not now; the scope setting decides how often
            // that happens, and each run wraps the context in a new resolver.
            SetBinding(_currentBuilder.Register(context =>
            {
                var resolver = new AutofacContextResolver(context);
                return factory(resolver);
            }).As<TInterface>(), scope);
        }

        /// <summary>
		/// Registers an abstraction that shall be resolved using an implementation factory.
		/// </summary>
		/// <param name="implementationFactory"></param>
		/// <param name="scope"></param>
		/// <param name="interfaceType"></param>
		public void BindToFactory(Type interfaceType, Func<IComponentResolver, Type[], object> implementationFactory, ComponentBindingScope scope = ComponentBindingScope.PerLifetimeScope)
        {
            Requires.NotNull(implementationFactory, nameof(implementationFactory));
            AssertValidBuilder();
            // Open generic types such as IRepository<> need RegisterGeneric. The factory then
            // receives the closed type arguments, e.g. typeof(string) for IRepository<string>.
            if (interfaceType.GetTypeInfo().IsGenericTypeDefinition)
            {
                SetBinding(_currentBuilder.RegisterGeneric((context, paramTypes) =>
                {
                    var resolver = new AutofacContextResolver(context);
                    return implementationFactory(resolver, paramTypes);
                }).As(interfaceType), scope);
            }
            else
            {
                SetBinding(_currentBuilder.Register(context =>
                {
                    var resolver = new AutofacContextResolver(context);
                    // A closed type has no type arguments, so the factory receives an empty array
                    // rather than null.
                    return implementationFactory(resolver, Array.Empty<Type>());
                }).As(interfaceType), scope);
            }
        }

        /// <summary>
        /// Registers a single abstraction to be resolved to a particular implementation type.
        /// </summary>
        /// <typeparam name="TInterface"></typeparam>
        /// <typeparam name="TImplementation"></typeparam>
        /// <param name="scope"></param>
        public void BindToImplementation<TInterface, TImplementation>(ComponentBindingScope scope = ComponentBindingScope.PerLifetimeScope)
             where TInterface : class
             where TImplementation : class, TInterface
        {
            AssertValidBuilder();
            SetBinding(_currentBuilder.RegisterType<TImplementation>()
                .As<TInterface>(), scope);
        }

        /// <summary>
        /// Registers a single abstraction to be resolved to a particular implementation type.
        /// </summary>
        /// <typeparam name="TInterface1"></typeparam>
        /// <typeparam name="TInterface2"></typeparam>
        /// <typeparam name="TImplementation"></typeparam>
        /// <param name="scope"></param>
        public void BindToImplementation<TInterface1, TInterface2, TImplementation>(ComponentBindingScope scope = ComponentBindingScope.PerLifetimeScope)
            where TInterface1 : class
            where TInterface2 : class
            where TImplementation : class, TInterface1, TInterface2
        {
            AssertValidBuilder();
            // All interfaces share one registration. Under PerLifetimeScope or SingleInstance,
            // resolving any of them yields the same instance within a scope, and the same holds
            // for the larger overloads below.
            SetBinding(_currentBuilder.RegisterType<TImplementation>()
                            .As<TInterface1>()
                            .As<TInterface2>(), scope);
        }

        /// <summary>
        /// Registers multiple abstractions to be resolved to a particular implementation type.
        /// </summary>
        /// <typeparam name="TInterface1"></typeparam>
        /// <typeparam name="TInterface2"></typeparam>
        /// <typeparam name="TInterface3"></typeparam>
        /// <typeparam name="TImplementation"></typeparam>
        /// <param name="scope"></param>
        public void BindToImplementation<TInterface1, TInterface2, TInterface3, TImplementation>(ComponentBindingScope scope = ComponentBindingScope.PerLifetimeScope)
            where TInterface1 : class
            where TInterface2 : class
            where TInterface3 : class
            where TImplementation : class, TInterface1, TInterface2, TInterface3
        {
            AssertValidBuilder();
            SetBinding(_currentBuilder.RegisterType<TImplementation>()
                .As<TInterface1>()
                .As<TInterface2>()
                .As<TInterface3>(), scope);
        }

        /// <summary>
        /// Registers multiple abstractions to be resolved to a particular implementation type.
        /// </summary>
        /// <typeparam name="TInterface1"></typeparam>
        /// <typeparam name="TInterface2"></typeparam>
        /// <typeparam name="TInterface3"></typeparam>
        /// <typeparam name="TInterface4"></typeparam>
        /// <typeparam name="TImplementation"></typeparam>
        /// <param name="scope"></param>
        public void BindToImplementation<TInterface1, TInterface2, TInterface3, TInterface4, TImplementation>(ComponentBindingScope scope = ComponentBindingScope.PerLifetimeScope)
            where TInterface1 : class
            where TInterface2 : class
            where TInterface3 : class
            where TInterface4 : class
            where TImplementation : class, TInterface1, TInterface2, TInterface3, TInterface4
        {
            AssertValidBuilder();
            SetBinding(_currentBuilder.RegisterType<TImplementation>()
                .As<TInterface1>()
                .As<TInterface2>()
                .As<TInterface3>()
                .As<TInterface4>(), scope);
        }

        /// <summary>
        /// Registers multiple abstractions to be resolved to a particular implementation type.
        /// </summary>
        /// <typeparam name="TInterface1"></typeparam>
        /// <typeparam name="TInterface2"></typeparam>
        /// <typeparam name="TInterface3"></typeparam>
        /// <typeparam name="TInterface4"></typeparam>
        /// <typeparam name="TInterface5"></typeparam>
        /// <typeparam name="TImplementation"></typeparam>
        /// <param name="scope"></param>
        public void BindToImplementation<TInterface1, TInterface2, TInterface3, TInterface4, TInterface5, TImplementation>(ComponentBindingScope scope = ComponentBindingScope.PerLifetimeScope)
            where TInterface1 : class
            where TInterface2 : class
            where TInterface3 : class
            where TInterface4 : class
            where TInterface5 : class
            where TImplementation : class, TInterface1, TInterface2, TInterface3, TInterface4, TInterface5
        {
            AssertValidBuilder();
            SetBinding(_currentBuilder.RegisterType<TImplementation>()
                .As<TInterface1>()
                .As<TInterface2>()
                .As<TInterface3>()
                .As<TInterface4>()
                .As<TInterface5>(), scope);
        }

        /// <summary>
        /// Registers multiple abstractions to be resolved to a particular implementation type.
        /// </summary>
        /// <typeparam name="TInterface1"></typeparam>
        /// <typeparam name="TInterface2"></typeparam>
        /// <typeparam name="TInterface3"></typeparam>
        /// <typeparam name="TInterface4"></typeparam>
        /// <typeparam name="TInterface5"></typeparam>
        /// <typeparam name="TInterface6"></typeparam>
        /// <typeparam name="TImplementation"></typeparam>
        /// <param name="scope"></param>
        public void BindToImplementation<TInterface1, TInterface2, TInterface3, TInterface4, TInterface5, TInterface6, TImplementation>(ComponentBindingScope scope = ComponentBindingScope.PerLifetimeScope)
            where TInterface1 : class
            where TInterface2 : class
            where TInterface3 : class
            where TInterface4 : class
            where TInterface5 : class
            where TInterface6 : class
            where TImplementation : class, TInterface1, TInterface2, TInterface3, TInterface4, TInterface5, TInterface6
        {
            AssertValidBuilder();
            SetBinding(_currentBuilder.RegisterType<TImplementation>()
                .As<TInterface1>()
                .As<TInterface2>()
                .As<TInterface3>()
                .As<TInterface4>()
                .As<TInterface5>()
                .As<TInterface6>(), scope);
        }

        /// <summary>
        /// Registers multiple abstractions to be resolved to a particular implementation type.
        /// </summary>
        /// <typeparam name="TInterface1"></typeparam>
        /// <typeparam name="TInterface2"></typeparam>
        /// <typeparam name="TInterface3"></typeparam>
        /// <typeparam name="TInterface4"></typeparam>
        /// <typeparam name="TInterface5"></typeparam>
        /// <typeparam name="TInterface6"></typeparam>
        /// <typeparam name="TInterface7"></typeparam>
        /// <typeparam name="TImplementation"></typeparam>
        /// <param name="scope"></param>
        public void BindToImplementation<TInterface1, TInterface2, TInterface3, TInterface4, TInterface5, TInterface6, TInterface7, TImplementation>(ComponentBindingScope scope = ComponentBindingScope.PerLifetimeScope)
            where TInterface1 : class
            where TInterface2 : class
            where TInterface3 : class
            where TInterface4 : class
            where TInterface5 : class
            where TInterface6 : class
            where TInterface7 : class
            where TImplementation : class, TInterface1, TInterface2, TInterface3, TInterface4, TInterface5, TInterface6, TInterface7
        {
            AssertValidBuilder();
            SetBinding(_currentBuilder.RegisterType<TImplementation>()
                        .As<TInterface1>()
                        .As<TInterface2>()
                        .As<TInterface3>()
                        .As<TInterface4>()
                        .As<TInterface5>()
                        .As<TInterface6>()
                        .As<TInterface7>(), scope);
        }

        /// <summary>
        /// Registers multiple abstractions to be resolved to a particular implementation type.
        /// </summary>
        /// <typeparam name="TInterface1"></typeparam>
        /// <typeparam name="TInterface2"></typeparam>
        /// <typeparam name="TInterface3"></typeparam>
        /// <typeparam name="TInterface4"></typeparam>
        /// <typeparam name="TInterface5"></typeparam>
        /// <typeparam name="TInterface6"></typeparam>
        /// <typeparam name="TInterface7"></typeparam>
        /// <typeparam name="TInterface8"></typeparam>
        /// <typeparam name="TImplementation"></typeparam>
        /// <param name="scope"></param>
        public void BindToImplementation<TInterface1, TInterface2, TInterface3, TInterface4, TInterface5, TInterface6, TInterface7, TInterface8, TImplementation>(ComponentBindingScope scope = ComponentBindingScope.PerLifetimeScope)
            where TInterface1 : class
            where TInterface2 : class
            where TInterface3 : class
            where TInterface4 : class
            where TInterface5 : class
            where TInterface6 : class
            where TInterface7 : class
            where TInterface8 : class
            where TImplementation : class, TInterface1, TInterface2, TInterface3, TInterface4, TInterface5, TInterface6, TInterface7, TInterface8
        {
            AssertValidBuilder();
            SetBinding(_currentBuilder.RegisterType<TImplementation>()
                .As<TInterface1>()
                .As<TInterface2>()
                .As<TInterface3>()
                .As<TInterface4>()
                .As<TInterface5>()
                .As<TInterface6>()
                .As<TInterface7>()
                .As<TInterface8>(), scope);
        }

        /// <summary>
        /// Registers multiple abstractions to be resolved to a particular implementation type.
        /// </summary>
        /// <typeparam name="TInterface1"></typeparam>
        /// <typeparam name="TInterface2"></typeparam>
        /// <typeparam name="TInterface3"></typeparam>
        /// <typeparam name="TInterface4"></typeparam>
        /// <typeparam name="TInterface5"></typeparam>
        /// <typeparam name="TInterface6"></typeparam>
        /// <typeparam name="TInterface7"></typeparam>
        /// <typeparam name="TInterface8"></typeparam>
        /// <typeparam name="TInterface9"></typeparam>
        /// <typeparam name="TImplementation"></typeparam>
        /// <param name="scope"></param>
        public void BindToImplementation<TInterface1, TInterface2, TInterface3, TInterface4, TInterface5, TInterface6, TInterface7, TInterface8, TInterface9, TImplementation>(ComponentBindingScope scope = ComponentBindingScope.PerLifetimeScope)
             where TInterface1 : class
            where TInterface2 : class
            where TInterface3 : class
            where TInterface4 : class
            where TInterface5 : class
            where TInterface6 : class
            where TInterface7 : class
            where TInterface8 : class
            where TInterface9 : class
            where TImplementation : class, TInterface1, TInterface2, TInterface3, TInterface4, TInterface5, TInterface6, TInterface7, TInterface8, TInterface9
        {
            AssertValidBuilder();
            SetBinding(_currentBuilder.RegisterType<TImplementation>()
                .As<TInterface1>()
                .As<TInterface2>()
                .As<TInterface3>()
                .As<TInterface4>()
                .As<TInterface5>()
                .As<TInterface6>()
                .As<TInterface7>()
                .As<TInterface8>()
                .As<TInterface9>(), scope);
        }

        /// <summary>
        /// Registers multiple abstractions to be resolved to a particular implementation type.
        /// </summary>
        /// <typeparam name="TImplementation"></typeparam>
        /// <param name="scope"></param>
        /// <param name="abstractions"></param>
        public void BindToImplementation<TImplementation>(ComponentBindingScope scope, params Type[] abstractions) where TImplementation : class
        {
            AssertValidBuilder();
            // Each type in abstractions becomes a service of this one registration and is recorded
            // for IsRegistered.
            SetBinding(_currentBuilder.RegisterType<TImplementation>()
                .As(abstractions), scope);
        }

        /// <summary>
		/// Binds an abstraction to an implementation type.
		/// </summary>
		/// <param name="implementation"></param>
		/// <param name="abstractions"></param>
		public void BindToImplementation(Type implementation, ComponentBindingScope scope, params Type[] abstractions)
        {
            Requires.NotNull(implementation, nameof(implementation));
            AssertValidBuilder();
            // An open generic definition such as Repository<> must go through RegisterGeneric; any
            // other type is registered as a plain type.
            if (implementation.IsGenericType && implementation.IsGenericTypeDefinition)
            {
                SetBinding(_currentBuilder.RegisterGeneric(implementation).As(abstractions), scope);
            }
            else
            {
                SetBinding(_currentBuilder.RegisterType(implementation).As(abstractions), scope);
            }
        }

        /// <summary>
        /// Registers a single instance to be shared.
        /// </summary>
        /// <typeparam name="TInterface"></typeparam>
        /// <param name="instance"></param>
        public void BindToInstance<TInterface>(TInterface instance) where TInterface : class
        {
            AssertValidBuilder();
            // The instance's service type is TInterface. ExternallyOwned means no scope disposes
            // it, so the caller keeps ownership, and RegisterInstance still shares this one object
            // everywhere.
            var registration = _currentBuilder.RegisterInstance(instance);
            SetBinding(registration, ComponentBindingScope.ExternallyOwned);
        }

        /// <summary>
        /// Sets up the container, making it ready to start serving requests.
        /// </summary>
        public IUnitOfWorkScope Build()
        {
            // Only disposal is checked, so calling Build again after a successful build is
            // allowed.
            if (_isDisposed)
                throw new ObjectDisposedException("The IOC container was already disposed. Unable to set up registrations in this state.");

            // Only the first call builds. Later calls return the same root scope, so all callers
            // share one root, and disposing it affects all of them.
            if (_currentBuilder is object)
            {
                // The built container becomes the root unit of work; child units come from
                // CreateUnitOfWork.
                _rootScope = new AutofacUnitOfWork(_currentBuilder.Build());
                // Clearing the builder closes registration, so every later Bind or IsRegistered
                // call throws.
                _currentBuilder = null;
            }

            return _rootScope;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            if (!_isDisposed)
            {
                // The flag is set before disposing, so a repeated or re-entrant Dispose does
                // nothing further.
                _isDisposed = true;
                Dispose(true);
            }

            // Called on every Dispose, following the standard pattern for derived classes that add
            // a finalizer.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes this container instance.
        /// </summary>
        /// <param name="managedDispose"></param>
        protected virtual void Dispose(bool managedDispose)
        {
            // Before Build, _rootScope is null and nothing is disposed.
            if (managedDispose)
            {
                // Dispose the root scope only (which will dispose anything managed by autofac
                _rootScope?.Dispose();
            }
        }

        /// <summary>
        /// Configures the registration binding.
        /// </summary>
        /// <typeparam name="TLimit"></typeparam>
        /// <typeparam name="TActivatorData"></typeparam>
        /// <typeparam name="TStyle"></typeparam>
        /// <param name="registration"></param>
        /// <param name="scope"></param>
        private void SetBinding<TLimit, TActivatorData, TStyle>(IRegistrationBuilder<TLimit, TActivatorData, TStyle> registration, ComponentBindingScope scope)
        {
            // Configure registration scope
            switch (scope)
            {
                case ComponentBindingScope.SingleInstance:
                    // One instance for the whole container, shared by every unit of work.
                    registration.SingleInstance();
                    break;
                case ComponentBindingScope.PerDependency:
                    // A new instance for every resolve.
                    registration.InstancePerDependency();
                    break;
                case ComponentBindingScope.PerLifetimeScope:
                    // One instance per unit of work; the root scope counts as one too.
                    registration.InstancePerLifetimeScope();
                    break;
                case ComponentBindingScope.ExternallyOwned:
                    // Only ownership changes here: the scope never disposes the instance. The
                    // lifetime stays Autofac's default, which is a new instance per resolve for
                    // type registrations and the single object for RegisterInstance.
                    registration.ExternallyOwned();
                    break;
                default:
                    // An enum value not listed above fails when it is registered, not when it is
                    // resolved.
                    throw new NotSupportedException($"Binding scope {scope} not supported. Please provide an implementation for this scope.");
            }

            // Take note of the registered interfaces
            foreach (var reg in registration.RegistrationData.Services)
            {
                // Only typed services are recorded, so keyed or named registrations are invisible
                // to IsRegistered.
                if (reg is TypedService typed)
                {
                    // Binding the same abstraction twice keeps one entry here, while Autofac keeps
                    // both registrations and resolves the last one.
                    if (!_registeredAbstractions.ContainsKey(typed.ServiceType))
                        _registeredAbstractions.Add(typed.ServiceType, true);
                }
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void AssertValidBuilder()
        {
            // Disposal is checked first, so a disposed container reports ObjectDisposedException
            // even when it was also built.
            if (_isDisposed)
                throw new ObjectDisposedException("The IOC container was already disposed. Unable to set up registrations in this state.");

            if (_currentBuilder is null)
                throw new InvalidOperationException("The IOC container was already built. Additional registrations are not possible.");
        }
    }

    /// <summary>
    /// Wraps-up the IOC Container in a component resolver
    /// </summary>
    internal class AutofacContextResolver : IComponentResolver
    {
        private readonly IComponentContext _componentContext;

        /// <summary>
        /// Wraps the context Autofac hands to a factory, so resolutions made by the factory go
        /// through that activation's context.
        /// </summary>
        public AutofacContextResolver(IComponentContext componentContext)
        {
            Requires.NotNull(componentContext, nameof(componentContext));
            _componentContext = componentContext;
        }

        public TInterface Resolve<TInterface>(params object[] parameters) where TInterface : class
        {
            var result = Resolve(typeof(TInterface));
            return (TInterface)result;
        }

        public object Resolve(Type abstraction, params object[] parameters)
        {
            Requires.NotNull(abstraction, nameof(abstraction));
            if (abstraction.IsGenericTypeDefinition)
            {
                // Only the Type entries of parameters are used, in order, as type arguments. For
                // example, {typeof(string), 5} closes IRepository<> to IRepository<string>. A
                // wrong count makes MakeGenericType throw an ArgumentException.
                abstraction = abstraction.MakeGenericType(parameters.OfType<Type>().ToArray());
            }
            // Throws when nothing is registered for the type; TryResolve returns null instead.
            return _componentContext.Resolve(abstraction);
        }

        public TInterface TryResolve<TInterface>(params object[] parameters) where TInterface : class
        {
            var result = TryResolve(typeof(TInterface));
            // Casting null to a reference type yields null, so a missing registration comes back
            // as null.
            return (TInterface)result;
        }

        public object TryResolve(Type abstraction, params object[] parameters)
        {
            Requires.NotNull(abstraction, nameof(abstraction));
            if (abstraction.IsGenericTypeDefinition)
            {
                abstraction = abstraction.MakeGenericType(parameters.OfType<Type>().ToArray());
            }
            // Autofac leaves result null when nothing is registered, so null is returned rather
            // than an exception.
            _componentContext.TryResolve(abstraction, out var result);
            return result;
        }
    }

    /// <summary>
    /// Utility class that supports Unit of Work by allowing code services to centralize the management of business transaction using a common
    /// root and child scopes.
    /// </summary>
    internal sealed class AutofacUnitOfWork : IUnitOfWorkScope
    {
        /// <summary>
        /// The root unit wraps the built container; child units wrap nested lifetime scopes.
        /// </summary>
        private readonly ILifetimeScope _scope;

        /// <summary>
        /// Setups the Unit of Work for a web request.
        /// </summary>
        internal AutofacUnitOfWork(ILifetimeScope scope)
        {
            // The scope is stored without a null check and is owned by this unit from here on.
            _scope = scope;
        }

        public TInterface Resolve<TInterface>(params object[] parameters) where TInterface : class
        {
            // Components bound PerLifetimeScope are shared within this unit of work.
            return _scope.Resolve<TInterface>();
        }

        public object Resolve(Type abstraction, params object[] parameters)
        {
            if (abstraction.IsGenericTypeDefinition)
            {
                // Only the Type entries of parameters are used as type arguments, as in
                // AutofacContextResolver.
                abstraction = abstraction.MakeGenericType(parameters.OfType<Type>().ToArray());
            }
            return _scope.Resolve(abstraction);
        }

        /// <summary>
        /// Disposes the UoW.
        /// </summary>
        public void Dispose()
        {
            // Disposes the instances this scope created and owns, leaving ExternallyOwned ones
            // alone; on the root this disposes the container.
            _scope.Dispose();
        }

        public IUnitOfWorkScope CreateUnitOfWork()
        {
            // The child sees every registration of its parent. SingleInstance components stay
            // shared with the root, while PerLifetimeScope ones are created afresh in the child.
            // The caller must dispose the returned unit.
            return new AutofacUnitOfWork(_scope.BeginLifetimeScope());
        }

        public TInterface TryResolve<TInterface>(params object[] parameters) where TInterface : class
        {
            var result = TryResolve(typeof(TInterface));
            return (TInterface)result;
        }

        public object TryResolve(Type abstraction, params object[] parameters)
        {
            if (abstraction.IsGenericTypeDefinition)
            {
                abstraction = abstraction.MakeGenericType(parameters.OfType<Type>().ToArray());
            }
            // result stays null when nothing is registered for the type, so null is returned.
            _scope.TryResolve(abstraction, out var result);
            return result;
        }
    }
}
