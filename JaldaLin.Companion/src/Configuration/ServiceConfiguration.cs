/*
 * Holder for one configuration object that must be set before it is read.
 */
using System;

namespace JaldaLin.Companion.Configuration
{
	public class ServiceConfiguration<T>
		where T : class
	{
		/// <summary>
		/// Volatile so a value set on one thread is seen by readers on other threads.
		/// </summary>
		private volatile T? _configuration;

		public T Value
		{
			// Reading before any set, or after setting null, throws.
			get => _configuration ?? throw new InvalidOperationException(
				       $"The required configuration '{typeof( T ).FullName}' was not previously set."
			       );

			set => _configuration = value;
		}
	}
}
