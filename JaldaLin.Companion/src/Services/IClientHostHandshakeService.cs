using System.Threading.Tasks;

using JaldaLin.Companion.MessageHandling;
using JaldaLin.Services.Contracts.Companion.HostHandshake.Notifications;
using JaldaLin.Services.Contracts.Companion.HostHandshake.Requests;

namespace JaldaLin.Companion.Services
{
   /// <summary>
   /// Defines a client host handshake service.
   /// </summary>
   public interface IClientHostHandshakeService
   {
      /// <summary>
      /// Executes the host handshake identification operation.
      /// </summary>
      /// <param name="request">The identify host request.</param>
      /// <returns>The host identification info.</returns>
      Task<IReadOnlyMessageContext<HandshakeNotificationMessage>> IdentifyHost(IReadOnlyMessageContext<HandshakeRequestMessage> request);
   }
}
