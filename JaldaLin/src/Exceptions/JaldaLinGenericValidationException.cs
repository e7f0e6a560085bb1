/*
 * Generic validation failure; all three constructors end in the two-argument overload, which swaps
 * a null message for a validation default before calling the base.
 */
using System;

namespace JaldaLin.Exceptions
{
	public class JaldaLinGenericValidationException :
		 JaldaLinBaseException
	{
		public JaldaLinGenericValidationException() :
			 this(null)
		{ }
		public JaldaLinGenericValidationException(
			 string message) :
			 this(message, null)
		{ }
		public JaldaLinGenericValidationException(
			 string message,
			 Exception innerException) :
			 base(message ?? "A validation error has occurred.", innerException)
		{ }
	}
}
