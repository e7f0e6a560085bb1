/*
 * An account validation exception subtype that passes both descriptions unchanged to its base.
 */
namespace JaldaLin.Exceptions {
	public class JaldaLinAccountLockedException : JaldaLinAccountValidationException {
		public JaldaLinAccountLockedException(string exceptionDescription, string shortDescription) : base(exceptionDescription, shortDescription) { }
	}
}
