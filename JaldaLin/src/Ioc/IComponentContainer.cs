using System;

namespace JaldaLin.Ioc
{
	/// <summary>
	/// Registration side of the IoC container; AutofacApplicationComponentContainer implements it.
	/// </summary>
	public interface IComponentContainer : IDisposable
	{
		bool IsRegistered<TInterface>();
		void BindToSelf<TImplementation>(ComponentBindingScope scope = ComponentBindingScope.PerLifetimeScope) where TImplementation : class;
		void BindToSelf(Type implementationType, ComponentBindingScope scope = ComponentBindingScope.PerLifetimeScope);
		void BindToFactory<TInterface>(Func<IComponentResolver, TInterface> factory, ComponentBindingScope scope = ComponentBindingScope.PerLifetimeScope) where TInterface : class;
		void BindToFactory(Type interfaceType, Func<IComponentResolver, Type[], object> implementationFactory, ComponentBindingScope scope = ComponentBindingScope.PerLifetimeScope);
		void BindToImplementation<TInterface, TImplementation>(ComponentBindingScope scope = ComponentBindingScope.PerLifetimeScope) where TInterface : class where TImplementation : class, TInterface;
		void BindToImplementation<TInterface1, TInterface2, TImplementation>(ComponentBindingScope scope = ComponentBindingScope.PerLifetimeScope) where TInterface1 : class where TInterface2 : class where TImplementation : class, TInterface1, TInterface2;
		void BindToImplementation<TInterface1, TInterface2, TInterface3, TImplementation>(ComponentBindingScope scope = ComponentBindingScope.PerLifetimeScope) where TInterface1 : class where TInterface2 : class where TInterface3 : class where TImplementation : class, TInterface1, TInterface2, TInterface3;
		void BindToImplementation<TInterface1, TInterface2, TInterface3, TInterface4, TImplementation>(ComponentBindingScope scope = ComponentBindingScope.PerLifetimeScope) where TInterface1 : class where TInterface2 : class where TInterface3 : class where TInterface4 : class where TImplementation : class, TInterface1, TInterface2, TInterface3, TInterface4;
		void BindToImplementation<TInterface1, TInterface2, TInterface3, TInterface4, TInterface5, TImplementation>(ComponentBindingScope scope = ComponentBindingScope.PerLifetimeScope) where TInterface1 : class where TInterface2 : class where TInterface3 : class where TInterface4 : class where TInterface5 : class where TImplementation : class, TInterface1, TInterface2, TInterface3, TInterface4, TInterface5;
		void BindToImplementation<TInterface1, TInterface2, TInterface3, TInterface4, TInterface5, TInterface6, TImplementation>(ComponentBindingScope scope = ComponentBindingScope.PerLifetimeScope) where TInterface1 : class where TInterface2 : class where TInterface3 : class where TInterface4 : class where TInterface5 : class where TInterface6 : class where TImplementation : class, TInterface1, TInterface2, TInterface3, TInterface4, TInterface5, TInterface6;
		void BindToImplementation<TInterface1, TInterface2, TInterface3, TInterface4, TInterface5, TInterface6, TInterface7, TImplementation>(ComponentBindingScope scope = ComponentBindingScope.PerLifetimeScope) where TInterface1 : class where TInterface2 : class where TInterface3 : class where TInterface4 : class where TInterface5 : class where TInterface6 : class where TInterface7 : class where TImplementation : class, TInterface1, TInterface2, TInterface3, TInterface4, TInterface5, TInterface6, TInterface7;
		void BindToImplementation<TInterface1, TInterface2, TInterface3, TInterface4, TInterface5, TInterface6, TInterface7, TInterface8, TImplementation>(ComponentBindingScope scope = ComponentBindingScope.PerLifetimeScope) where TInterface1 : class where TInterface2 : class where TInterface3 : class where TInterface4 : class where TInterface5 : class where TInterface6 : class where TInterface7 : class where TInterface8 : class where TImplementation : class, TInterface1, TInterface2, TInterface3, TInterface4, TInterface5, TInterface6, TInterface7, TInterface8;
		void BindToImplementation<TInterface1, TInterface2, TInterface3, TInterface4, TInterface5, TInterface6, TInterface7, TInterface8, TInterface9, TImplementation>(ComponentBindingScope scope = ComponentBindingScope.PerLifetimeScope) where TInterface1 : class where TInterface2 : class where TInterface3 : class where TInterface4 : class where TInterface5 : class where TInterface6 : class where TInterface7 : class where TInterface8 : class where TInterface9 : class where TImplementation : class, TInterface1, TInterface2, TInterface3, TInterface4, TInterface5, TInterface6, TInterface7, TInterface8, TInterface9;
		void BindToImplementation<TImplementation>(ComponentBindingScope scope, params Type[] abstractions) where TImplementation : class;
		void BindToImplementation(Type implementation, ComponentBindingScope scope, params Type[] abstractions);
		void BindToInstance<TInterface>(TInterface instance) where TInterface : class;
	}
}
