using System;

namespace JaldaLin.Exceptions
{
	/// <summary>
	/// Indicates that the operation failed because the humanity of the caller could not be verified.
	/// </summary>
	public class JaldaLinHumanityNotVerifiedException :
		 JaldaLinSecurityException
	{
		public JaldaLinHumanityNotVerifiedException() :
			 this(null)
		{ }
		public JaldaLinHumanityNotVerifiedException(
			 string message) :
			 this(message, null)
		{ }
		/// <summary>
		/// The robot-check text is used only when no message is given; handlers for the security
		/// exception type also catch this.
		/// </summary>
		public JaldaLinHumanityNotVerifiedException(
			 string message,
			 Exception ex) :
			 base(message ?? "Recaptcha response is invalid...are you a robot?", ex)
		{ }
	}
}
