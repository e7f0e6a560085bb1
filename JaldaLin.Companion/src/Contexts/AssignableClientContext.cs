/*
 * Client context whose ClientId is set directly after construction.
 */
using System;

namespace JaldaLin.Companion.Contexts
{
	internal class AssignableClientContext : IClientContext
	{
		public AssignableClientContext()
		{
		}

		public String ClientId { get; set; }
	}
}
