using System.Threading.Tasks;

using JaldaLin.Companion.MessageHandling;
using JaldaLin.Services.Contracts.Companion.Configuration.Notifications;
using JaldaLin.Services.Contracts.Companion.Configuration.Requests;

namespace JaldaLin.Companion.Services
{
   /// <summary>
   /// Defines a client configuration service.
   /// </summary>
   public interface IClientConfigurationService
   {
      /// <summary>
      /// Gets the current configuration file path.
      /// </summary>
      string ConfigurationFilePath { get; }

      /// <summary>
      /// Resolves the value for the supplied key in the client configuration data store.
      /// </summary>
      /// <param name="request">The resolve key request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<ConfigurationKeyResolvedNotificationMessage>> GetConfigurationKeyValueAsync(IReadOnlyMessageContext<ConfigurationResolveKeyRequestMessage> request);

      /// <summary>
      /// Sets the value for the supplied key in the client configuration data store.
      /// </summary>
      /// <param name="request">The set key request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<ConfigurationKeySetNotificationMessage>> SetConfigurationKeyAsync(IReadOnlyMessageContext<ConfigurationSetKeyRequestMessage> request);

      /// <summary>
      /// Removes the key from the client configuration data store.
      /// </summary>
      /// <param name="request">The remove key request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<ConfigurationKeyRemovedNotificationMessage>> RemoveConfigurationKeyAsync(IReadOnlyMessageContext<ConfigurationRemoveKeyRequestMessage> request);

      /// <summary>
      /// Resets the client configuration data store.
      /// </summary>
      /// <param name="request">The client configuration reset request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<ConfigurationResetNotificationMessage>> ResetConfigurationAsync(IReadOnlyMessageContext<ConfigurationResetRequestMessage> request);
   }
}
