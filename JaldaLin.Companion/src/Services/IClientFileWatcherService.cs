using System.Threading.Tasks;

using JaldaLin.Companion.MessageHandling;
using JaldaLin.Services.Contracts.Companion.FileWatchers.Notifications;
using JaldaLin.Services.Contracts.Companion.FileWatchers.Requests;

namespace JaldaLin.Companion.Services
{
   /// <summary>
   /// Defines a client file watcher service.
   /// </summary>
   public interface IClientFileWatcherService
   {
      /// <summary>
      /// Sets the client file watcher and fires the execution complete message.
      /// </summary>
      /// <param name="request">The client file watcher set request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<FileWatcherSetNotificationMessage>> SetFileWatcherAsync(IReadOnlyMessageContext<FileWatcherSetRequestMessage> request);

      /// <summary>
      /// Resolves the client file watcher and fires the execution complete message.
      /// </summary>
      /// <param name="request">The client file watcher resolve request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<FileWatcherResolvedNotificationMessage>> GetFileWatcherAsync(IReadOnlyMessageContext<FileWatcherResolveRequestMessage> request);

      /// <summary>
      /// Configures and starts the client FileSystemWatcher and fires the execution complete message.
      /// </summary>
      /// <param name="request">The client file watcher start request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<FileWatcherStartedNotificationMessage>> StartFileWatcherAsync(IReadOnlyMessageContext<FileWatcherStartRequestMessage> request);

      /// <summary>
      /// Stops the client File watcher service and fires the execution complete message.
      /// </summary>
      /// <param name="request">The client file watcher stop request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<FileWatcherStoppedNotificationMessage>> StopFileWatcherAsync(IReadOnlyMessageContext<FileWatcherStopRequestMessage> request);

      /// <summary>
      /// Destroys the client file watcher and fires the execution notification.
      /// </summary>
      /// <param name="request">The client file watcher destroy request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<FileWatcherDestroyedNotificationMessage>> DestroyFileWatcherAsync(IReadOnlyMessageContext<FileWatcherDestroyRequestMessage> request);

      /// <summary>
      /// Gets a list of registered file watchers and fires the execution notification.
      /// </summary>
      /// <param name="request">The retrieve list of file watchers request.</param>
      /// <returns>The task hanlding this operation.</returns>
      Task<IReadOnlyMessageContext<FileWatcherListedNotificationMessage>> ListRegisteredFileWatchersAsync(IReadOnlyMessageContext<FileWatcherListRequestMessage> request);
   }
}
