namespace JaldaLin.Services.Contracts.Companion.General.Contexts
{
	/// <summary>
	/// Marks a message context that stays inside the host: it is left out of the serialized message.
	/// </summary>
	public interface INonSerializableMessageContext
	{
	}
}
