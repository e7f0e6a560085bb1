namespace JaldaLin.Ioc
{
	/// <summary>
	/// Lifetime of a binding. The container implements four scopes; the other names are aliases
	/// that callers use for the same four.
	/// </summary>
	public enum ComponentBindingScope
	{
		/// <summary>One instance for the whole container.</summary>
		SingleInstance,
		/// <summary>A new instance for every resolve.</summary>
		PerDependency,
		/// <summary>One instance per unit of work (lifetime scope).</summary>
		PerLifetimeScope,
		/// <summary>The container never disposes the instance.</summary>
		ExternallyOwned,

		Application = SingleInstance,
		Singleton = SingleInstance,
		Transient = PerDependency,
		Instancewise = PerDependency,
		OwnerScope = PerLifetimeScope,
		PerUnitOfWork = PerLifetimeScope,
		InstancePerContext = PerLifetimeScope,
	}
}
