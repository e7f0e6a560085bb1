using System.Threading.Tasks;

using JaldaLin.Companion.MessageHandling;
using JaldaLin.Services.Contracts.Companion.WebCalls.Notifications;
using JaldaLin.Services.Contracts.Companion.WebCalls.Requests;

namespace JaldaLin.Companion.Services
{
   /// <summary>
   /// Defines a client web service.
   /// </summary>
   public interface IWebClientService
   {
      /// <summary>
      /// Configures the client web service and fires the execution complete message. 
      /// </summary>
      /// <param name="request">The configure service request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<WebCallServiceConfiguredNotificationMessage>> ConfigureServiceAsync(IReadOnlyMessageContext<WebCallConfigureServiceRequestMessage> request);

      /// <summary>
      /// Gets a list of registered web calls and fires the execution complete message.
      /// </summary>
      /// <param name="request">The request which handles this method.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<WebCallListedNotificationMessage>> ListWebCallsAsync(IReadOnlyMessageContext<WebCallListRequestMessage> request);

      /// <summary>
      /// Starts a web request call and fires the execution complete message.
      /// </summary>
      /// <param name="request">The web call start request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<WebCallStartedNotificationMessage>> StartWebCallAsync(IReadOnlyMessageContext<WebCallStartRequestMessage> request);

      /// <summary>
      /// Cancels a web request call and fires the execution complete message.
      /// </summary>
      /// <param name="request">The web call cancel request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<WebCallCancelledNotificationMessage>> CancelWebCallAsync(IReadOnlyMessageContext<WebCallCancelRequestMessage> request);

      /// <summary>
      /// Destroys a web request call and fires the execution complete message.
      /// </summary>
      /// <param name="request">The web call destroy request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<WebCallDestroyedNotificationMessage>> DestroyWebCallAsync(IReadOnlyMessageContext<WebCallDestroyRequestMessage> request);

      /// <summary>
      /// Resolves a web request call and fires the execution complete message.
      /// </summary>
      /// <param name="request">The web call resolve request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<WebCallResolvedNotificationMessage>> ResolveWebCallAsync(IReadOnlyMessageContext<WebCallResolveRequestMessage> request);
   }
}
