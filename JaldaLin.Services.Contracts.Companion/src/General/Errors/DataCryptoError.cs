/*
 * An Error subtype with no members of its own, so it holds only DisplayMessage and Details.
 */
namespace JaldaLin.Services.Contracts.Companion.General.Errors
{
	public class DataCryptoError : Error
	{
	}
}
