using System.Threading.Tasks;

using JaldaLin.Services.Contracts.Companion.General.Notifications;
using JaldaLin.Services.Contracts.Companion.General.Requests;

namespace JaldaLin.Companion.MessageHandling
{
   /// <summary>
   /// Defines a message router contract for the global service container allowing specific services to respond to the supplied message request.
   /// </summary>
   public interface IGlobalMessageServiceRouter
   {
      /// <summary>
      /// Attempts to handle the specified request.
      /// </summary>
      /// <param name="messageContext">The message request to be handled.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<NotificationMessage>> TryHandleMessageAsync(IReadOnlyMessageContext<RequestMessage> messageContext);
   }
}
