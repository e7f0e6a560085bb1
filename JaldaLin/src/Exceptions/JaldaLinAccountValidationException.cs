/*
 * Account validation exception that passes the long description to its security base and keeps the
 * short one as a property set only here.
 */
namespace JaldaLin.Exceptions {
	public class JaldaLinAccountValidationException : JaldaLinSecurityException {
		public JaldaLinAccountValidationException(string exceptionDescription, string shortDescription) : base(exceptionDescription) {
			ShortDescription = shortDescription;
		}

		public string ShortDescription { get; private set; }
	}
}
