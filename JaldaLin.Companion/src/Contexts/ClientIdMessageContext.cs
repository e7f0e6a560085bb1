/*
 * A message context with a settable client id, marked through INonSerializableMessageContext.
 */
using JaldaLin.Services.Contracts.Companion.General.Contexts;

namespace JaldaLin.Companion.Contexts
{
    public class ClientIdMessageContext : MessageContext, INonSerializableMessageContext
    {
        public string ClientId { get; set; }
    }
}
