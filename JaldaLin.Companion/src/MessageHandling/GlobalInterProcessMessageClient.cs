/*
 * Sends request messages to a server process over a local named pipe, opening a new connection for
 * each message. SendMessageAsync gets a connected stream from ConnectToServerAsync, serializes the
 * message, encrypts its UTF-8 bytes and writes one frame: the configured handshake, a four-byte
 * length and the encrypted payload. One token source, created in the constructor and cancelled by
 * Dispose, is shared by the Task.Run calls and pending connects, so disposal aborts sends still
 * waiting for a server.
 */
using JaldaLin.Companion.Configuration;
using JaldaLin.Companion.Services;
using JaldaLin.Extensions;
using JaldaLin.Services.Contracts.Companion.General.Contexts;
using JaldaLin.Services.Contracts.Companion.General.Requests;
using JaldaLin.Validations;
using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

#nullable enable

namespace JaldaLin.Companion.MessageHandling
{
    internal class GlobalInterProcessMessageClient : IGlobalInterProcessMessageClient
    {
        private readonly IInterProcessConfiguration _interProcessConfiguration;
        /// <summary>
        /// Cancelled and then disposed by Dispose; because Token is read on each send, a call made
        /// after Dispose fails with ObjectDisposedException instead of connecting.
        /// </summary>
        private readonly CancellationTokenSource _disposeCancellationTokenSource;
        private readonly IGlobalMessageSerializer _messageSerializer;
        private readonly IGlobalUserAccountDataEncryptionService _localAccountDataCryptoService;

        /// <summary>
        /// Volatile because Dispose writes it while ConnectToServerAsync reads it on a thread-pool
        /// thread to tell a timeout from a disposal.
        /// </summary>
        private volatile bool _isDisposed;

        public GlobalInterProcessMessageClient(
            IInterProcessConfiguration interProcessConfiguration,
            IGlobalMessageSerializer messageSerializer,
            IGlobalUserAccountDataEncryptionService localAccountDataCryptoService)
        {
            Requires.NotNull(interProcessConfiguration, nameof(interProcessConfiguration));
            Requires.NotNull(messageSerializer, nameof(messageSerializer));
            Requires.NotNull(localAccountDataCryptoService, nameof(localAccountDataCryptoService));

            _interProcessConfiguration = interProcessConfiguration;
            _messageSerializer = messageSerializer;
            _localAccountDataCryptoService = localAccountDataCryptoService;
            _disposeCancellationTokenSource = new CancellationTokenSource();
        }

        public async Task SendMessageAsync(
            IReadOnlyMessageContext ipcMessage)
        {
            Requires.NotNull(ipcMessage, nameof(ipcMessage));

            // If disposal was requested before the delegate starts, the returned task is cancelled
            // and the await throws without connecting.
            await Task.Run(async () =>
            {
                // The connected stream belongs to this caller; the using closes the pipe once the
                // frame is written, so each message travels on its own connection.
                using (NamedPipeClientStream clientPipeStream = await ConnectToServerAsync())
                {
                    //
                    // Serialize the message.
                    //
                    string serializedMessage = _messageSerializer.SerializeMessage(ipcMessage);

                    //
                    // Encrypt the message.
                    //
                    byte[] encryptedSerializedMessage = _localAccountDataCryptoService.EncryptData(
                        Encoding.UTF8.GetBytes(serializedMessage));

                    //
                    // Write the communication protocol handshake and the message to the pipe stream.
                    //
                    using (BinaryWriter writer = new BinaryWriter(clientPipeStream, Encoding.UTF8, leaveOpen: true))
                    {
                        // The frame must match the server's reads: as many handshake bytes as the
                        // configured value holds, then Write(int) as four little-endian bytes,
                        // then the payload. A 300-byte payload sends its length as 2C 01 00 00.
                        // Disposing the writer flushes it, while leaveOpen leaves the pipe for the
                        // outer using to close.
                        writer.Write(_interProcessConfiguration.InterProcessHandshake);
                        writer.Write(encryptedSerializedMessage.Length);
                        writer.Write(encryptedSerializedMessage);
                    }
                }
            }, _disposeCancellationTokenSource.Token)
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        public void Dispose()
        {
            this.Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path does work, and _isDisposed turns repeat calls into no-ops;
        /// Cancel runs before the source is disposed so pending ConnectAsync calls see the
        /// cancellation.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !_isDisposed)
            {
                _isDisposed = true;

                //
                // Stop all background threads and release unmanaged resources promptly.
                //
                _disposeCancellationTokenSource.Cancel();
                _disposeCancellationTokenSource.Dispose();
            }
        }

        /// <summary>
        /// Returns a connected pipe the caller must dispose; on failure the unconnected stream is
        /// disposed here before the exception propagates.
        /// </summary>
        private async Task<NamedPipeClientStream> ConnectToServerAsync()
        {
            return await Task.Run(async () =>
            {
                NamedPipeClientStream clientPipeStream = new NamedPipeClientStream(
                    ".",
                    _interProcessConfiguration.InterProcessCommunicationChannelName,
                    PipeDirection.InOut,
                    PipeOptions.WriteThrough | (PipeOptions)0x20000000 /* CurrentUserOnly, missing from net48 */ | PipeOptions.Asynchronous,
                    System.Security.Principal.TokenImpersonationLevel.None,
                    HandleInheritability.None);

                try
                {
                    // The connect ends at whichever comes first: the configured server timeout or
                    // disposal of this client.
                    using (CancellationTokenSource timeoutCancellationTokenSource = new CancellationTokenSource(
                        _interProcessConfiguration.InterProcessCommunicationServerTimeout))
                    using (CancellationTokenSource combinedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(
                        _disposeCancellationTokenSource.Token,
                        timeoutCancellationTokenSource.Token))
                    {
                        await clientPipeStream.ConnectAsync(combinedCancellationTokenSource.Token);
                    }
                }
                catch (Exception ex)
                {
                    //
                    // We failed to initiate an IPC connection to the server program.
                    //
                    clientPipeStream.Dispose();

                    // Timeout and disposal both surface as OperationCanceledException, and
                    // _isDisposed tells them apart. A timeout while the client is alive means no
                    // server accepted in time and is reported as the dedicated exception; after
                    // disposal the original exception is rethrown.
                    if (ex is OperationCanceledException &&
                        !_isDisposed)
                    {
                        //
                        // However, we didn't abort the attempt ourselves, which means that the message
                        // is intended towards a host services process that does not exist.
                        //

                        throw new Exceptions.InterProcessCommunication.JaldaLinCompanionIpcServerDoesNotExistException(
                            message: null, innerException: ex);
                    }

                    throw;
                }

                return clientPipeStream;
            }, _disposeCancellationTokenSource.Token)
                .ConfigureAwait(continueOnCapturedContext: false);
        }
    }
}
