/*
 * Exception that always carries the same fixed top-level message and puts the real password
 * problems in ValidationErrors. The four constructors differ only in whether they wrap an inner
 * exception and whether they take one message, which is wrapped in a one-element array, or a
 * sequence.
 */
using System;
using System.Collections.Generic;

namespace JaldaLin.Exceptions
{
	public class JaldaLinPasswordValidationException : JaldaLinBaseException
	{
		private const string PasswordValidationMessage = "Password Validation Error(s)";

		public IEnumerable<string> ValidationErrors { get; private set; }

		public JaldaLinPasswordValidationException(string message)
			: base(PasswordValidationMessage) {
			ValidationErrors = new[] { message };
		}

		public JaldaLinPasswordValidationException(IEnumerable<string> messages)
			: base(PasswordValidationMessage) {
			// The sequence is stored as passed, with no copy or null check, so later changes to
			// the caller's collection show through ValidationErrors.
			ValidationErrors = messages;
		}

		public JaldaLinPasswordValidationException(Exception innerException, string message)
			: base(PasswordValidationMessage, innerException) {
			ValidationErrors = new[] { message };
		}

		public JaldaLinPasswordValidationException(Exception innerException, IEnumerable<string> messages)
			: base(PasswordValidationMessage, innerException) {
			ValidationErrors = messages;
		}
	}
}
