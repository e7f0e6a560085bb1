namespace JaldaLin.Multithreading
{
	/// <summary>
	/// Whether a reservation lock excludes every other holder or shares the resource with readers.
	/// </summary>
	public enum ResourceLockTokenType
	{
		Exclusive,
		Shared,
	}
}
