/*
 * Holds one container instance in a settable static property shared across the process.
 */
using JaldaLin.Validations;



namespace JaldaLin.Ioc {
	public static class ComponentContainer_notused {
		public static IComponentContainer Current { get; set; }
	}
}
