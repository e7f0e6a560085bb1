using System.Threading.Tasks;

using JaldaLin.Companion.MessageHandling;
using JaldaLin.Services.Contracts.Companion.ToastNotifications.Notifications;
using JaldaLin.Services.Contracts.Companion.ToastNotifications.Requests;

namespace JaldaLin.Companion.Services
{
   /// <summary>
   /// Defines a host notification service.
   /// </summary>
   public interface IGlobalHostNotificationService
   {
      /// <summary>
      /// Creates and shows a toast notification and fires the execution notification.
      /// </summary>
      /// <param name="request">The create toast notification request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<ToastNotificationCreatedNotificationMessage>> CreateToastNotificationAsync(IReadOnlyMessageContext<ToastNotificationCreateRequestMessage> request);

      /// <summary>
      /// Destroys a toast notification if it exists and fires the execution notification.
      /// </summary>
      /// <param name="request">The destroy toast notification request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<ToastNotificationDestroyedNotificationMessage>> DestroyToastNotificationAsync(IReadOnlyMessageContext<ToastNotificationDestroyRequestMessage> request);

      /// <summary>
      /// Resolves a toast notification if it exists and fires the execution notification.
      /// </summary>
      /// <param name="request">The resolve toast notification request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<ToastNotificationResolvedNotificationMessage>> ResolveToastNotificationsAsync(IReadOnlyMessageContext<ToastNotificationResolveRequestMessage> request);

      /// <summary>
      /// Lists the toast notifications and fires the execution notification.
      /// </summary>
      /// <param name="request">The list toast notifications request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<ToastNotificationListedNotificationMessage>> ListToastNotificationsAsync(IReadOnlyMessageContext<ToastNotificationListRequestMessage> request);
   }
}
