/*
 * Lists kinds of validation error; its only value is IpAddressWhiteListError.
 */
namespace JaldaLin.Validations.Errors
{
	public enum ValidationErrorType {
		IpAddressWhiteListError
	}
}
