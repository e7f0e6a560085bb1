/*
 * Raised when requested data cannot be found; every constructor chains to the two-argument
 * overload, so a null message always becomes the not-found default.
 */
using System;

namespace JaldaLin.Exceptions
{
	public class JaldaLinEntityNotFoundException :
		 JaldaLinBaseException
	{
		public JaldaLinEntityNotFoundException() :
			 this(null)
		{ }
		public JaldaLinEntityNotFoundException(
			 string message) :
			 this(message, null)
		{ }
		public JaldaLinEntityNotFoundException(
			 string message,
			 Exception innerException) :
			 base(message ?? "The requested data could not be located.", innerException)
		{ }
	}
}
