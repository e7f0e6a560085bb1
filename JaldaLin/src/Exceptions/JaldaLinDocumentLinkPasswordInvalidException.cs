/*
 * Security exception for a rejected document link password; the shorter constructors forward a
 * null message or inner exception to the two-argument overload, which substitutes a
 * password-specific default when the message is null.
 */
using System;

namespace JaldaLin.Exceptions
{
	/// <summary>
	/// Indicates that a document link password was invalid.
	/// </summary>
	public class JaldaLinDocumentLinkPasswordInvalidException :
		 JaldaLinSecurityException
	{
		public JaldaLinDocumentLinkPasswordInvalidException() :
			 this(null)
		{ }
		public JaldaLinDocumentLinkPasswordInvalidException(
			 string message) :
			 this(message, null)
		{ }
		public JaldaLinDocumentLinkPasswordInvalidException(
			 string message,
			 Exception innerException) :
			 base(message ?? "The document link password is invalid.", innerException)
		{ }
	}
}
