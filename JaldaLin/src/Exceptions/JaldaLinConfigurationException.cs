/*
 * Exception for configuration errors; the parameterless and message-only constructors pass null
 * onward, so the last overload supplies its configuration-specific default message.
 */
using System;

namespace JaldaLin.Exceptions
{
	public class JaldaLinConfigurationException :
		 JaldaLinBaseException
	{
		public JaldaLinConfigurationException() :
			 this(null)
		{ }
		public JaldaLinConfigurationException(
			 string message) :
			 this(message, null)
		{ }
		public JaldaLinConfigurationException(
			 string message,
			 Exception innerException) :
			 base(message ?? "A configuration error has occurred.", innerException)
		{ }
	}
}
