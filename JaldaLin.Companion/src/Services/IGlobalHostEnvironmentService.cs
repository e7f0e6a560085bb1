using System.Threading.Tasks;

using JaldaLin.Companion.MessageHandling;
using JaldaLin.Services.Contracts.Companion.HostEnvironment.Notifications;
using JaldaLin.Services.Contracts.Companion.HostEnvironment.Requests;

namespace JaldaLin.Companion.Services
{
   /// <summary>
   /// Defines a global host environment service.
   /// </summary>
   public interface IGlobalHostEnvironmentService
   {
      /// <summary>
      /// Resolves the requested special system folder and fires the execution notification.
      /// </summary>
      /// <param name="request">The special folder resolve request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<HostEnvironmentSpecialFolderResolvedNotificationMessage>> GetFolderAsync(IReadOnlyMessageContext<HostEnvironmentResolveSpecialFolderRequestMessage> request);

      /// <summary>
      /// Resolves the environment variable using the provided format.
      /// </summary>
      /// <param name="request">The environment variable resolve request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<HostEnvironmentVariableResolvedNotificationMessage>> GetEnvironmentVariableAsync(IReadOnlyMessageContext<HostEnvironmentResolveEnvironmentVariableRequestMessage> request);

      /// <summary>
      /// Lists the current view of the processes and fires the execution notification.
      /// </summary>
      /// <param name="request">The list processes request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<HostEnvironmentProcessesListedNotificationMessage>> ListRunningProcessesAsync(IReadOnlyMessageContext<HostEnvironmentListProcessesRequestMessage> request);

      /// <summary>
      /// Starts the requested process and fires the execution notification.
      /// </summary>
      /// <param name="request">The start process request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<HostEnvironmentProcessLaunchedNotificationMessage>> LaunchProcessAsync(IReadOnlyMessageContext<HostEnvironmentLaunchProcessRequestMessage> request);

      /// <summary>
      /// Gets the current state of the supplied process info and fires the execution notification.
      /// </summary>
      /// <param name="request">The get process info request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<HostEnvironmentProcessInfoNotificationMessage>> GetProcessInfoAsync(IReadOnlyMessageContext<HostEnvironmentGetProcessInfoRequestMessage> request);

      /// <summary>
      /// Closes the processes by the supplied process name filters and fires the execution notification.
      /// </summary>
      /// <param name="request">The close processes by name request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<HostEnvironmentProcessTerminatedNotificationMessage>> CloseProcessAsync(IReadOnlyMessageContext<HostEnvironmentTerminateProcessRequestMessage> request);
   }
}
