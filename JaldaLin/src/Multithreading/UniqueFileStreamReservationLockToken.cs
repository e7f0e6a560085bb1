using System;
using System.IO;
using Microsoft.Extensions.Logging;

namespace JaldaLin.Multithreading
{
	/// <summary>
	/// Represents a unique file stream for the purposes of reservation
	/// </summary>
	public class UniqueFileStreamReservationLockToken : UniqueFileReservationLockToken<FileStream>
	{
		/// <summary>
		/// Prepares a new unique file stream reservation system by using a lock token factory that creates filestreams
		/// </summary>
		/// <param name="directory">The directory in which the file will start being searched for</param>
		/// <param name="fileNameHint">The file's name hint, to which a postfix will be appended in case there are duplicates</param>
		/// <param name="optionalLog">An optional log for lock operation diagnostic purposes</param>
		/// <param name="lockOwner">An optional explicit lock owner ID</param>
		public UniqueFileStreamReservationLockToken(string directory, string fileNameHint, ILogger optionalLog = null, Guid? lockOwner = null)
			: base(directory, fileNameHint, (filePath, lockTokenType, lockOptions, owner) =>
				new FileStreamReservationLockToken(filePath, FileMode.CreateNew, FileAccess.ReadWrite, lockOptions, optionalLog, owner),
				optionalLog,
				lockOwner)
		{
		}
	}
}
