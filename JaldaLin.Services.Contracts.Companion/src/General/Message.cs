/*
 * An abstract root with no members, shared by RequestMessage and NotificationMessage.
 */
namespace JaldaLin.Services.Contracts.Companion.General
{
	public abstract class Message
	{
	}
}
