/*
 * A request that carries one System.Environment.SpecialFolder value, the same enum type that the
 * resolved notification returns.
 */
using System;
using JaldaLin.Services.Contracts.Companion.General.Requests;

namespace JaldaLin.Services.Contracts.Companion.HostEnvironment.Requests
{
	public class HostEnvironmentResolveSpecialFolderRequestMessage : RequestMessage
	{
		public Environment.SpecialFolder SpecialFolder { get; set; }
	}
}
