/*
 * An abstract base with no members; every context class in these files derives from it.
 */
namespace JaldaLin.Services.Contracts.Companion.General.Contexts
{
	public abstract class MessageContext
	{
	}
}
