using JaldaLin.Validations.Rules;

namespace JaldaLin.Validations.Errors
{
	/// <summary>
	/// An error for input that broke validation rules; each rule carries its own message.
	/// </summary>
	public class ValidationError : Error
	{
		public ValidationRule[] ValidationRules { get; set; }
	}
}
