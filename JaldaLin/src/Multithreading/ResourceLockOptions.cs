using System;

namespace JaldaLin.Multithreading
{
	/// <summary>
	/// Options of a resource reservation lock; a persistent lock is kept once acquired.
	/// </summary>
	[Flags]
	public enum ResourceLockOptions
	{
		Default = 0,
		Persistent = 1,
	}
}
