namespace JaldaLin.Services.Contracts.Companion.General
{
	/// <summary>
	/// Marks a message whose contents may be secret or large: only its type name is logged.
	/// </summary>
	public interface IMinimumLoggableMessage
	{
	}
}
