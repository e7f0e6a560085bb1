using System;

namespace JaldaLin.Exceptions
{
	/// <summary>
	/// Indicates that the specified configuration is of a disabled site.
	/// </summary>
	public class JaldaLinDisabledSiteConfigurationException :
		 JaldaLinInvalidSiteConfigurationException
	{
		public JaldaLinDisabledSiteConfigurationException() :
			 this(null)
		{ }
		public JaldaLinDisabledSiteConfigurationException(
			 string message) :
			 this(message, null)
		{ }
		/// <summary>
		/// A null message gets the disabled-site text; catching the invalid-site configuration type
		/// also catches this one.
		/// </summary>
		public JaldaLinDisabledSiteConfigurationException(
			 string message,
			 Exception innerException) :
			 base(message ?? "Access to a disabled site is restricted.", innerException)
		{ }
	}
}
