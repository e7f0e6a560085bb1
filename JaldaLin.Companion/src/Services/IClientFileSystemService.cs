using System.Threading.Tasks;

using JaldaLin.Companion.MessageHandling;
using JaldaLin.Multithreading;
using JaldaLin.Services.Contracts.Companion.FileSystem.Notifications;
using JaldaLin.Services.Contracts.Companion.FileSystem.Requests;

namespace JaldaLin.Companion.Services
{
   /// <summary>
   /// Defines a client file system service.
   /// </summary>
   public interface IClientFileSystemService
   {
      /// <summary>
      /// Attempts to acquire a file lock token for the specified file lock token ID.
      /// </summary>
      /// <param name="fileLockTokenId">The token ID to acquire.</param>
      /// <returns>The task handling this operation.</returns>
      Task<FileStreamReservationLockToken> GetFileStreamLockAsync(string fileLockTokenId);

      /// <summary>
      /// Configures the client file system service and fires the execution complete message. 
      /// </summary>
      /// <param name="request">The configure service request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<FileSystemServiceConfiguredNotificationMessage>> ConfigureServiceAsync(IReadOnlyMessageContext<FileSystemConfigureServiceRequestMessage> request);

      /// <summary>
      /// Sets true/false values indicating whether to include binary data in abstract and concrete remote item info.
      /// </summary>
      /// <param name="request">The set file system info request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<FileSystemInfoSetNotificationMessage>> SetInfoAsync(IReadOnlyMessageContext<FileSystemSetInfoRequestMessage> request);

      /// <summary>
      /// Compresses the folder and its contents and fires the execution complete message.
      /// </summary>
      /// <param name="request">The compress folder request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<FileSystemFolderCompressedNotificationMessage>> CompressFolderAsync(IReadOnlyMessageContext<FileSystemCompressFolderRequestMessage> request);

      /// <summary>
      /// Uncompresses an archive to the specified destination folder and fires the execution complete message.
      /// </summary>
      /// <param name="request">The uncompress archive request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<FileSystemFileUncompressedNotificationMessage>> UncompressToFolderAsync(IReadOnlyMessageContext<FileSystemUncompressFileRequestMessage> request);

      /// <summary>
      /// Creates the specified folder and fires the execution complete message.
      /// </summary>
      /// <param name="request">The create folder request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<FileSystemFolderCreatedNotificationMessage>> CreateFolderAsync(IReadOnlyMessageContext<FileSystemCreateFolderRequestMessage> request);

      /// <summary>
      /// Creates the specified file and fires the execution complete message.
      /// </summary>
      /// <param name="request">The create file request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<FileSystemFileCreatedNotificationMessage>> CreateFileAsync(IReadOnlyMessageContext<FileSystemCreateFileRequestMessage> request);

      /// <summary>
      /// Acquires a file lock and fires the execution complete message.
      /// </summary>
      /// <param name="request">The acquire file lock request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<FileSystemFileLockAcquiredNotificationMessage>> AcquireFileLockAsync(IReadOnlyMessageContext<FileSystemAcquireFileLockRequestMessage> request);

      /// <summary>
      /// Lists all file locks in the file locks for client.
      /// </summary>
      /// <param name="request">The get file locks list request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<FileSystemFileLocksListedNotificationMessage>> ListFileLocks(IReadOnlyMessageContext<FileSystemListFileLocksRequestMessage> request);

      /// <summary>
      /// Resolves file locks from the file locks for client list.
      /// </summary>
      /// <param name="request">The resolve specific file lock request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<FileSystemFileLockResolvedNotificationMessage>> ResolveFileLock(IReadOnlyMessageContext<FileSystemResolveFileLockRequestMessage> request);

      /// <summary>
      /// Gets a list of folders and files of the specified folder as abstract items. 
      /// </summary>
      /// <param name="request">The get contents request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<FileSystemFolderContentsListedNotificationMessage>> ListFolderContents(IReadOnlyMessageContext<FileSystemListFolderContentsRequestMessage> request);

      /// <summary>
      /// Deletes the specified file and fires the execution complete message.
      /// </summary>
      /// <param name="request">The delete file request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<FileSystemFileDeletedNotificationMessage>> DeleteFileAsync(IReadOnlyMessageContext<FileSystemDeleteFileRequestMessage> request);

      /// <summary>
      /// Deletes the specified folder and its contents and fires the execution complete message.
      /// </summary>
      /// <param name="request">The delete folder request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<FileSystemFolderDeletedNotificationMessage>> DeleteFolderAsync(IReadOnlyMessageContext<FileSystemDeleteFolderRequestMessage> request);

      /// <summary>
      /// Reads the specified file and fires the execution complete message.
      /// </summary>
      /// <param name="request">The read file request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<FileSystemFileContentsReadNotificationMessage>> GetFileContentsAsync(IReadOnlyMessageContext<FileSystemReadFileContentsRequestMessage> request);

      /// <summary>
      /// Gets as much information as the required and optional parameters allow, including information about the physical file or the contents of the folder along with system information. 
      /// </summary>
      /// <param name="request">The extract item info request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<FileSystemInfoExtractedNotificationMessage>> GetInfoAsync(IReadOnlyMessageContext<FileSystemExtractInfoRequestMessage> request);

      /// <summary>
      /// Releases a file lock and fires the execution complete message.
      /// </summary>
      /// <param name="request">The release file lock request.</param>
      /// <returns>The task handling this operation.
      /// </returns>
      Task<IReadOnlyMessageContext<FileSystemFileLockReleasedNotificationMessage>> ReleaseFileLockAsync(IReadOnlyMessageContext<FileSystemReleaseFileLockRequestMessage> request);

      /// <summary>
      /// Writes to the specified file and fires the execution complete message.
      /// </summary>
      /// <param name="request">The write file request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<FileSystemFileContentsWrittenNotificationMessage>> SetFileContentsAsync(IReadOnlyMessageContext<FileSystemWriteFileContentsRequestMessage> request);

      /// <summary>
      /// Calculates the file hash of the specified file and fires the execution complete message.
      /// </summary>
      /// <param name="request">The file hash request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<FileSystemFileHashNotificationMessage>> FileHashAsync(IReadOnlyMessageContext<FileSystemFileHashRequestMessage> request);

      /// <summary>
      /// Copies the specified file to the new location and fires the execution complete message.
      /// </summary>
      /// <param name="request">The copy file request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<FileSystemFileCopiedNotificationMessage>> FileCopyAsync(IReadOnlyMessageContext<FileSystemCopyFileRequestMessage> request);

   }
}
