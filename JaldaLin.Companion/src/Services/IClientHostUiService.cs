using System.Threading.Tasks;

using JaldaLin.Companion.MessageHandling;
using JaldaLin.Services.Contracts.Companion.HostUiService.Notifications;
using JaldaLin.Services.Contracts.Companion.HostUiService.Requests;

namespace JaldaLin.Companion.Services
{
   /// <summary>
   /// Defines a client host UI service.
   /// </summary>
   public interface IClientHostUiService
   {
      /// <summary>
      /// Sets the value of the specified window properties.
      /// </summary>
      /// <param name="request">The set window properties request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<HostUiWindowPropertiesChangedNotificationMessage>> SetWindowPropertiesAsync(IReadOnlyMessageContext<HostUiSetWindowPropertiesRequestMessage> request);

      /// <summary>
      /// Gets the value of the specified window properties.
      /// </summary>
      /// <param name="request">The get window properties request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<HostUiWindowPropertiesChangedNotificationMessage>> GetWindowPropertiesAsync(IReadOnlyMessageContext<HostUiGetWindowPropertiesRequestMessage> request);

      /// <summary>
      /// Navigates the associated UI control to the specified URL and/or binds the supplied HTML stream data to the associated UI control.
      /// </summary>
      /// <param name="request">The navigate URL request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<HostUiUrlNavigatedNotificationMessage>> NavigateToUrlAsync(IReadOnlyMessageContext<HostUiNavigateUrlRequestMessage> request);
   }
}
