using System.Threading.Tasks;

using JaldaLin.Companion.MessageHandling;
using JaldaLin.Services.Contracts.Companion.Configuration.Notifications;
using JaldaLin.Services.Contracts.Companion.Configuration.Requests;

namespace JaldaLin.Companion.Services
{
   /// <summary>
   /// Defines a global configuration service.
   /// </summary>
   public interface IGlobalConfigurationService
   {
      /// <summary>
      /// Asynchronously loads the configuration data for all companion clients.
      /// </summary>
      /// <returns>The number of client configurations loaded.</returns>
      Task<int> LoadClientsAsync();

      /// <summary>
      /// Lists the contents of the client configurations and fires the execution notification.
      /// </summary>
      /// <param name="request">The list clients request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<ConfigurationClientsListedNotificationMessage>> ListClientsAsync(IReadOnlyMessageContext<ConfigurationListClientsRequestMessage> request);

      /// <summary>
      /// Registers the client configurations and fires the execution notification.
      /// </summary>
      /// <param name="request">The registering client ID request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<ConfigurationClientRegisteredNotificationMessage>> RegisterClientAsync(IReadOnlyMessageContext<ConfigurationRegisterClientRequestMessage> request);

      /// <summary>
      /// Unregisters the client configurations and fires the execution notification.
      /// </summary>
      /// <param name="request">The unregistering client ID request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<ConfigurationClientUnregisteredNotificationMessage>> UnregisterClientAsync(IReadOnlyMessageContext<ConfigurationUnregisterClientRequestMessage> request);

      /// <summary>
      /// Resolves the client configurations and fires the execution notification.
      /// </summary>
      /// <param name="request">The client ID to resolve request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<ConfigurationClientResolvedNotificationMessage>> ResolveClientAsync(IReadOnlyMessageContext<ConfigurationResolveClientRequestMessage> request);
   }
}
