using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using JaldaLin.Validations;
using Microsoft.Extensions.Logging;

namespace JaldaLin.Multithreading
{
	/// <summary>
	/// Represents a lock over a resource that is not ready until the lock has been acquired
	/// </summary>
	/// <typeparam name="TResource">The resource type</typeparam>
	public abstract class ResourceReservationLockToken<TResource> : IResourceReservationLockToken<TResource>
		where TResource : class
	{
		private bool _lockAcquired;
		private bool _disposed;
		private bool _deferredPermanentLockConversion;
		private readonly CancellationTokenSource _disposeCancellationTokenSource;
		private readonly Lazy<TResource> _resource;
		private readonly List<IResourceReservationLockToken> _siblingTokens;
		private ResourceLockOptions _lockOptions;
		private ILogger _optionalLog;

		/// <summary>
		/// Derived classes must implement the lock acquisition mechanism
		/// </summary>
		/// <remarks>It may be called multiple times until it succeeds, which will occur when the base class picks that an acquisition attempt succeeded.</remarks>
		/// <returns><c>true</c> if the lock was successfully acquired, <c>false</c> if it was not</returns>
		protected abstract bool AttemptAcquireLock();

		/// <summary>
		/// Derived classes must implement the lock release mechanism
		/// </summary>
		/// <remarks>It is only called while the lock is held and the lock is not persistent</remarks>
		protected abstract void ReleaseLockInternal();

		/// <summary>
		/// Derived classes must implement the creation (or retrieval) of the resource itself
		/// </summary>
		/// <remarks>
		/// Guaranteed to be called only once after the lock has been acquired, but do not rely on being called from a specific thread or context.
		/// </remarks>
		/// <returns>The resource</returns>
		protected abstract TResource GetResourceInternal();

		/// <summary>
		/// Derived classes must take care of converting their locking mechanism rom ephemeral to permanent
		/// </summary>
		/// <remarks>
		/// The mechanics of locking and unlocking will be taken care of by the base class. Any resources created by the derived classes will
		/// be disposed by them.
		/// </remarks>
		protected abstract void OnLockEscalatedToPermanentState();

		/// <summary>
		/// Creates a new lock token and creates the resource on demand once the lock has been acquired
		/// </summary>
		/// <param name="lockType">The kind of lock to acquire</param>
		/// <param name="lockOptions">The options regarding lock priority and persistence</param>
		/// <param name="log">The optional log for lock related diagnostic messages</param>
		/// <param name="ownerLockId">The ID of the lock owner, in case it should not be completely arbitrary</param>
		protected internal ResourceReservationLockToken(ResourceLockTokenType lockType, ResourceLockOptions lockOptions, ILogger log = null, Guid? ownerLockId = null)
		{
			Owner = ownerLockId ?? Guid.NewGuid();
			_optionalLog = log;
			_siblingTokens = new List<IResourceReservationLockToken>();
			_disposeCancellationTokenSource = new CancellationTokenSource();
			// One second between attempts by default; derived classes may change it.
			TimeBetweenLockAcquisitionRetries = TimeSpan.FromSeconds(1);
			LockType = lockType;
			_lockOptions = lockOptions;
			// With LazyThreadSafetyMode.None the factory runs on the first read of Value, and any
			// exception it throws is cached and rethrown on every later read.
			_resource = new Lazy<TResource>(GetResourceInternal, LazyThreadSafetyMode.None);
		}

		/// <summary>
		/// Gets the optional logger
		/// </summary>
		protected ILogger OptionalLog
		{
			get { return _optionalLog; }
		}

		/// <summary>
		/// Gets the lock owner ID
		/// </summary>
		public Guid Owner { get; }

		/// <summary>
		/// Gets the kind of lock represented by this token
		/// </summary>
		public ResourceLockTokenType LockType { get; }

		/// <summary>
		/// Gets whether the resource has been created
		/// </summary>
		public bool IsResourceCreated { get; protected set; }

		/// <inheritdoc />
		public ResourceLockOptions LockOptions
		{
			get { return _lockOptions; }
		}

		/// <inheritdoc />
		public bool LockAcquired
		{
			get { return _lockAcquired; }
		}

		/// <inheritdoc />
		public virtual async Task<TResource> GetResourceAsync(CancellationToken cancellationToken)
		{
			await AcquireLockAsync(cancellationToken);
			// The resource is only read after the lock is held, which is what lets
			// GetResourceInternal assume the lock.
			var resource = _resource.Value;
			IsResourceCreated = true;
			return resource;
		}

		/// <inheritdoc />
		public virtual TResource GetResource(CancellationToken cancellationToken)
		{
			AcquireLock(cancellationToken);
			var resource = _resource.Value;
			IsResourceCreated = true;
			return resource;
		}

		/// <inheritdoc />
		public Task<TResource> GetResourceAsync()
		{
			return GetResourceAsync(CancellationToken.None);
		}

		/// <inheritdoc />
		public TResource GetResource()
		{
			return GetResource(CancellationToken.None);
		}

		/// <inheritdoc />
		public void AcquireLock()
		{
			AcquireLock(CancellationToken.None);
		}

		/// <inheritdoc />
		public Task AcquireLockAsync()
		{
			return AcquireLockAsync(CancellationToken.None);
		}

		/// <inheritdoc />
		public void ConvertToPermanentLock()
		{
			// A conversion requested before the lock is held is only remembered; the acquisition
			// loops replay it once AttemptAcquireLock succeeds.
			if (_lockAcquired)
			{
				// If Persistent is already set, the derived escalation hook is not called again.
				if (!LockOptions.HasFlag(ResourceLockOptions.Persistent))
				{
					OnLockEscalatedToPermanentState();
					// The flag is set after the hook, so if the hook throws the options stay
					// non-persistent.
					_lockOptions |= ResourceLockOptions.Persistent;
				}
				_deferredPermanentLockConversion = false;
			}
			else
			{
				_deferredPermanentLockConversion = true;
			}
		}

		/// <inheritdoc />
		public void AcquireLock(CancellationToken cancellationToken)
		{
			if (_lockAcquired)
				return;
			// Linking to the dispose token lets Dispose stop a pending acquisition as well as the
			// caller's token.
			using (var combinedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, _disposeCancellationTokenSource.Token))
			{
				var combinedCancellationToken = combinedCancellationTokenSource.Token;
				while (!_lockAcquired)
				{
					_lockAcquired = AttemptAcquireLock();
					if (_lockAcquired)
					{
						if (_deferredPermanentLockConversion)
						{
							ConvertToPermanentLock();
						}
					}
					else
					{
						// The first attempt always runs, even with a cancelled token, and
						// cancellation is noticed only after a full retry interval has passed.
						Thread.Sleep(TimeBetweenLockAcquisitionRetries);
						combinedCancellationToken.ThrowIfCancellationRequested();
						// Loop back around
					}
				}
			}
		}

		/// <inheritdoc />
		public async Task AcquireLockAsync(CancellationToken cancellationToken)
		{
			if (_lockAcquired)
				return;
			using (var combinedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, _disposeCancellationTokenSource.Token))
			{
				var combinedCancellationToken = combinedCancellationTokenSource.Token;
				while (!_lockAcquired)
				{
					_lockAcquired = AttemptAcquireLock();
					if (_lockAcquired)
					{
						if (_deferredPermanentLockConversion)
						{
							ConvertToPermanentLock();
						}
					}
					else
					{
						// Wait, then loop back around
						await Task.Delay(TimeBetweenLockAcquisitionRetries, combinedCancellationToken).ConfigureAwait(false);
					}
				}
			}
		}

		/// <inheritdoc />
		public bool TryAcquireLockImmediately()
		{
			if (_lockAcquired)
				return true;
			_lockAcquired = AttemptAcquireLock();
			return _lockAcquired;
		}

		/// <summary>
		/// Gets or sets the time between lock acquisition retries
		/// </summary>
		protected TimeSpan TimeBetweenLockAcquisitionRetries { get; set; }

		/// <inheritdoc />
		public void ReleaseLock()
		{
			// A persistent lock is never handed to ReleaseLockInternal, but the flag is still
			// cleared, so a later acquire calls AttemptAcquireLock again.
			if (_lockAcquired && !LockOptions.HasFlag(ResourceLockOptions.Persistent))
			{
				ReleaseLockInternal();
			}
			_lockAcquired = false;
		}

		/// <inheritdoc />
		public void AttachSiblingLock(IResourceReservationLockToken siblingLockToken)
		{
			Requires.NotNull(siblingLockToken, nameof(siblingLockToken));
			_siblingTokens.Add(siblingLockToken);
		}

		/// <inheritdoc />
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Performs the actual disposal
		/// </summary>
		/// <param name="managedDispose">Whether the disposal is explicit</param>
		protected virtual void Dispose(bool managedDispose)
		{
			// There is no finalizer, so a call with managedDispose false does nothing.
			if (!managedDispose || _disposed)
				return;
			// Sibling tokens are disposed before this token releases its own lock.
			foreach (var siblingToken in _siblingTokens)
			{
				siblingToken.Dispose();
			}
			_siblingTokens.Clear();
			// Cancel before Dispose so that acquisition loops waiting on the linked token observe
			// the cancellation.
			_disposeCancellationTokenSource.Cancel();
			_disposeCancellationTokenSource.Dispose();
			// Reading Value when nothing was created would create the resource just to dispose it.
			if (_resource.IsValueCreated)
			{
				(_resource.Value as IDisposable)?.Dispose();
			}
			ReleaseLock();
			_disposed = true;
		}
	}
}
