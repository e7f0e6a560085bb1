using System;

namespace JaldaLin.Ioc
{
	/// <summary>
	/// Resolution side of the IoC container; Resolve throws when nothing is bound, TryResolve returns null.
	/// </summary>
	public interface IComponentResolver
	{
		TInterface Resolve<TInterface>(params object[] parameters) where TInterface : class;

		object Resolve(Type abstraction, params object[] parameters);

		TInterface TryResolve<TInterface>(params object[] parameters) where TInterface : class;

		object TryResolve(Type abstraction, params object[] parameters);
	}
}
