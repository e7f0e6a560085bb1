/*
 * A context that holds a message id and a correlation id, both strings that are null until set.
 */
namespace JaldaLin.Services.Contracts.Companion.General.Contexts
{
	public class IdentityMessageContext : MessageContext
	{
		public string MessageId { get; set; }
		
		public string CorrelationMessageId { get; set; }
	}
}
