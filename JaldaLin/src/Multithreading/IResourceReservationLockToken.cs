using System;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin.Multithreading
{
	/// <summary>
	/// A lock held on a resource; ResourceReservationLockToken implements it.
	/// </summary>
	public interface IResourceReservationLockToken : IDisposable
	{
		Guid Owner { get; }

		ResourceLockTokenType LockType { get; }

		ResourceLockOptions LockOptions { get; }

		bool LockAcquired { get; }

		bool IsResourceCreated { get; }

		void AcquireLock();

		void AcquireLock(CancellationToken cancellationToken);

		Task AcquireLockAsync();

		Task AcquireLockAsync(CancellationToken cancellationToken);

		bool TryAcquireLockImmediately();

		void ReleaseLock();

		void ConvertToPermanentLock();

		void AttachSiblingLock(IResourceReservationLockToken siblingLockToken);
	}

	/// <summary>
	/// A lock that hands out the resource it guards once acquired.
	/// </summary>
	public interface IResourceReservationLockToken<TResource> : IResourceReservationLockToken
		where TResource : class
	{
		TResource GetResource();

		TResource GetResource(CancellationToken cancellationToken);

		Task<TResource> GetResourceAsync();

		Task<TResource> GetResourceAsync(CancellationToken cancellationToken);
	}
}
