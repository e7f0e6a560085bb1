/*
 * Pairs one Message with an array of MessageContext objects. The array is typed by the abstract
 * base, so it can hold any mix of context subclasses.
 */
using JaldaLin.Services.Contracts.Companion.General.Contexts;

namespace JaldaLin.Services.Contracts.Companion.General
{
	public class InteropMessageContextDto
	{
		public Message Message { get; set; }
		
		public MessageContext[] MessageContexts { get; set; }
	}
}
