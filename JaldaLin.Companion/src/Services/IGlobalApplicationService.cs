using System.Threading.Tasks;

using JaldaLin.Companion.MessageHandling;
using JaldaLin.Services.Contracts.Companion.HostUiService.Notifications;
using JaldaLin.Services.Contracts.Companion.HostUiService.Requests;

namespace JaldaLin.Companion.Services
{
   /// <summary>
   /// Defines a global application service.
   /// </summary>
   public interface IGlobalApplicationService
   {
      /// <summary>
      /// Exits the companion application.
      /// </summary>
      /// <param name="request">The exit application request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<HostUiApplicationExitingNotificationMessage>> ExitApplicationAsync(IReadOnlyMessageContext<HostUiExitApplicationRequestMessage> request);
   }
}
