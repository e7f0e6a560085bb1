/*
 * The root error type: a display message and a details string, each null until assigned.
 */
namespace JaldaLin.Services.Contracts.Companion.General.Errors
{
	public class Error
	{
		public string DisplayMessage { get; set; }

		public string Details { get; set; }
	}
}
