/*
 * An abstract base for requests; it derives from Message and adds no members.
 */
namespace JaldaLin.Services.Contracts.Companion.General.Requests
{
	public abstract class RequestMessage : Message
	{
	}
}
