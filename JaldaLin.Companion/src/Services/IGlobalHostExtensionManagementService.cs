using System.Threading.Tasks;

using JaldaLin.Companion.MessageHandling;
using JaldaLin.Services.Contracts.Companion.HostExtensions.Notifications;
using JaldaLin.Services.Contracts.Companion.HostExtensions.Requests;

namespace JaldaLin.Companion.Services
{
   /// <summary>
   /// Defines a global host extension management service.
   /// </summary>
   public interface IGlobalHostExtensionManagementService
   {
      /// <summary>
      /// Ensures that the host extension overide file registration exists.
      /// </summary>
      /// <returns>The task handling this operation</returns>
      Task EnsureOfflineConfigurationFileExtensionRegistered();

      /// <summary>
      /// Removes the host extension overide file registration if it exists.
      /// </summary>
      /// <returns>The task handling this operation</returns>
      Task RemoveOfflineConfigurationFileExtensionRegistration();

      /// <summary>
      /// Configures or adds a new host extension registration and fires the execution notification.
      /// </summary>
      /// <param name="request">The set host extension registration request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<HostExtensionSetNotificationMessage>> SetExtensionAsync(IReadOnlyMessageContext<HostExtensionSetRequestMessage> request);

      /// <summary>
      /// Removes the host extension registration and fires the execution notification.
      /// </summary>
      /// <param name="request">The remove host extension registration request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<HostExtensionRemovedNotificationMessage>> RemoveExtensionAsync(IReadOnlyMessageContext<HostExtensionRemoveExtensionRequestMessage> request);

      /// <summary>
      /// Lists the host extension configurations and fires the execution notification.
      /// </summary>
      /// <param name="request">The list host extensions configurations request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<HostExtensionListedNotificationMessage>> ListExtensionsAsync(IReadOnlyMessageContext<HostExtensionListRequestMessage> request);
   }
}
