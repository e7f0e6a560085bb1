/*
 * An account validation exception subtype that passes both descriptions unchanged to its base.
 */
namespace JaldaLin.Exceptions {
	public class JaldaLinAccountDeactivatedException : JaldaLinAccountValidationException {
		public JaldaLinAccountDeactivatedException(string exceptionDescription, string shortDescription) : base(exceptionDescription, shortDescription) { }
	}
}
