/*
 * Supplies the timeout, channel name and handshake bytes for inter-process communication.
 */
using System;

namespace JaldaLin.Companion.Configuration
{
    public interface IInterProcessConfiguration
    {
        TimeSpan InterProcessCommunicationServerTimeout { get; }
        string InterProcessCommunicationChannelName { get; }
        byte[] InterProcessHandshake { get; }
    }
}
