/*
 * Provides the main app's inter-process settings: a three-second server timeout, a fixed ASCII
 * handshake, and a channel name that differs per user because it is built lazily from the current
 * identity.
 */
using System;
using System.Security.Principal;
using System.Text;
using System.Threading;
using JaldaLin.Companion.Configuration;

namespace JaldaLin.Companion.Application.WinClassic.Configuration
{
	internal class MainAppInterProcessConfiguration : IInterProcessConfiguration
	{
		private readonly Lazy<string> _ipcChannelName;

		public TimeSpan InterProcessCommunicationServerTimeout { get; } = TimeSpan.FromSeconds(3);

		public byte[] InterProcessHandshake { get; } = Encoding.ASCII.GetBytes("JALDALIN COMPANION");

		public MainAppInterProcessConfiguration()
		{
			// PublicationOnly lets threads that race on the first read each build the name, but
			// they all get the first published value, and a failure is not cached.
			this._ipcChannelName = new
				Lazy<string>(
					// Mono has no SIDs (WindowsIdentity.User is not implemented there); the Unix uid (Token) stands in.
					() => $"JaldaLin_Companion_Main_App_{(Environment.OSVersion.Platform == PlatformID.Unix ? WindowsIdentity.GetCurrent().Token.ToString() : WindowsIdentity.GetCurrent().User.Value)}",
					LazyThreadSafetyMode.PublicationOnly);
		}

		public string InterProcessCommunicationChannelName => this._ipcChannelName.Value;
	}
}
