namespace JaldaLin.Services.Contracts.Companion.General
{
	/// <summary>
	/// Marks a message that is processed but never written to the debug log.
	/// </summary>
	public interface INonLoggableMessage
	{
	}
}
