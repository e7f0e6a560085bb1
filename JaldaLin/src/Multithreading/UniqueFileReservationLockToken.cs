using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using JaldaLin.Exceptions;
using JaldaLin.IO;
using JaldaLin.Validations;
using Microsoft.Extensions.Logging;

namespace JaldaLin.Multithreading
{
	/// <summary>
	/// Represents a more persistent lock over a unique file name in a directory
	/// </summary>
	/// <typeparam name="TResource">The resource type for which a lock is made</typeparam>
	public class UniqueFileReservationLockToken<TResource> : ResourceReservationLockToken<TResource>
		where TResource : class
	{
		/// <summary>
		/// Up to a million candidates: the base name, then base[1] through base[999999].
		/// </summary>
		private const int MaximumUniqueFileNameCounter = 1000000;
		/// <summary>
		/// Strips a trailing counter such as "[3]" or "[]" from the hint, so "report[3].txt" starts
		/// numbering from "report" again.
		/// </summary>
		private static readonly Regex _fileNameCounterSuffixRegex = new Regex(@"\[\d*\]$");
		private IResourceReservationLockToken<TResource> _activeReservationToken;
		private readonly string _directory;
		private readonly string _fileExtension;
		private readonly string _fileNameBase;
		private readonly string _originalFileNameHint;
		private string _assignedFileName;
		private TResource _resource;
		private Func<string, ResourceLockTokenType, ResourceLockOptions, Guid, IResourceReservationLockToken<TResource>> _lockTokenFactory;

		/// <summary>
		/// Prepares a new unique file name reservation system by using a lock token returned by a factory
		/// </summary>
		/// <param name="directory">The directory in which the file will start being searched for</param>
		/// <param name="fileNameHint">The file's name hint, to which a postfix will be appended in case there are duplicates</param>
		/// <param name="lockTokenFactory">The factory that creates lock tokens and returns the resources themselves</param>
		/// <param name="optionalLog">An optional log for lock operation diagnostic purposes</param>
		/// <param name="lockOwner">An optional explicit lock owner ID</param>
		public UniqueFileReservationLockToken(string directory, string fileNameHint, Func<string, ResourceLockTokenType, ResourceLockOptions, Guid, IResourceReservationLockToken<TResource>> lockTokenFactory, ILogger optionalLog = null, Guid? lockOwner = null)
			: base(ResourceLockTokenType.Exclusive, ResourceLockOptions.Default, optionalLog, lockOwner)
		{
			Requires.NotNullOrWhiteSpace(directory, nameof(directory));
			Requires.DirectoryExists(directory, nameof(directory));
			Requires.NotNull(lockTokenFactory, nameof(lockTokenFactory));
			_directory = directory;
			_lockTokenFactory = lockTokenFactory;
			_originalFileNameHint = fileNameHint;
			// A null hint is treated as empty; a fresh GUID string is passed as the fallback name.
			_fileNameBase = FileSystemUtilities.PermissiveSanitizeFileNameWithoutExtension(
				_fileNameCounterSuffixRegex.Replace(Path.GetFileNameWithoutExtension(fileNameHint ?? String.Empty), String.Empty),
				Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture));
			_fileExtension = FileSystemUtilities.SanitizeFileExtension(Path.GetExtension(fileNameHint ?? String.Empty), "dat");
		}

		/// <inheritdoc />
		protected override bool AttemptAcquireLock()
		{
			// The counter restarts at zero on every attempt, so each acquisition rescans from the
			// base name.
			var fileNameCounter = 0;
			var lockImmediatelyAcquired = false;
			do
			{
				// Example: counter 0 gives "report.txt" and counter 2 gives "report[2].txt".
				var fileNameCounterSuffix = fileNameCounter == 0 ? String.Empty : $"[{fileNameCounter}]";
				var candidateFileName = Path.Combine(_directory, (_fileNameBase + fileNameCounterSuffix + "." + _fileExtension));
				try
				{
					// The current LockOptions are passed on, so the inner token starts with the
					// same persistence.
					_activeReservationToken = _lockTokenFactory(candidateFileName, ResourceLockTokenType.Exclusive, LockOptions, Owner);
					// For resources other than FileStream, an existing file means the name is
					// taken even if its lock was obtained.
					lockImmediatelyAcquired = _activeReservationToken.TryAcquireLockImmediately()
						// We additionally need to check whether we opened the file without creating it or the creation was successful or not - only FileStreams guarantee this
						&& ((typeof(FileStream).IsAssignableFrom(typeof(TResource)) && _activeReservationToken.IsResourceCreated) || !File.Exists(candidateFileName));
				}
				finally
				{
					// The finally block runs even when the factory or the lock attempt throws, so
					// a failed candidate's token is disposed while the exception still propagates.
					if (lockImmediatelyAcquired)
					{
						_assignedFileName = candidateFileName;
						OptionalLog?.LogDebug($"The unique file name reservation assigned the name '{_assignedFileName}' in folder '{_directory}' for the original file hint '{_originalFileNameHint}'");
					}
					else
					{
						fileNameCounter++;
						_activeReservationToken?.Dispose();
						_activeReservationToken = null;
					}
				}
			} while (!lockImmediatelyAcquired && (fileNameCounter < MaximumUniqueFileNameCounter));
			// Unlikely (at least in a reasonable OS/FS setup)
			if (!lockImmediatelyAcquired)
			{
				OptionalLog?.LogError($"Unable to generate a unique file name for '{_originalFileNameHint}' in folder '{_directory}' via the unique file name reservation lock");
				throw new JaldaLinLockException($"Unable to produce a unique file name for '{_originalFileNameHint}' in folder '{_directory}' after {fileNameCounter} tries");
			}
			return true;
		}

		/// <inheritdoc />
		protected override void OnLockEscalatedToPermanentState()
		{
			// Escalate the internal lock as well
			_activeReservationToken?.ConvertToPermanentLock();
		}

		/// <inheritdoc />
		protected override void ReleaseLockInternal()
		{
			if (_activeReservationToken != null)
			{
				OptionalLog?.LogError($"A unique file name '{_assignedFileName}' lock token is releasing its lock");
				_activeReservationToken.ReleaseLock();
				_activeReservationToken = null;
			}
		}

		/// <inheritdoc />
		protected override TResource GetResourceInternal()
		{
			// The inner resource is fetched once and cached; the asynchronous call is waited on
			// synchronously.
			if (_resource == null)
				_resource = _activeReservationToken.GetResourceAsync().GetAwaiter().GetResult();
			return _resource;
		}

		/// <inheritdoc />
		protected override void Dispose(bool managedDispose)
		{
			if (managedDispose)
			{
				// The inner token is disposed and cleared first, so the base ReleaseLock finds
				// nothing left for ReleaseLockInternal to release.
				_activeReservationToken?.Dispose();
				_activeReservationToken = null;
			}
			base.Dispose(managedDispose);
		}
	}
}
