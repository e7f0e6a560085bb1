/*
 * Base exception for the types here; overloads taking a message replace null with a generic
 * default, while the parameterless one keeps Exception's own.
 */
using System;

namespace JaldaLin.Exceptions
{
	public class JaldaLinBaseException :
		 Exception
	{
		public JaldaLinBaseException()
		{
		}
		public JaldaLinBaseException(
			 string message) :
			 this(message, null)
		{ }
		public JaldaLinBaseException(
			 string message,
			 Exception innerException) :
			 base(message ?? "An error has occurred.", innerException)
		{ }
	}
}
