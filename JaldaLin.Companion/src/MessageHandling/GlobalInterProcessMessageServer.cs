/*
 * Receives encrypted request messages from other processes and hands them to the dispatcher in
 * arrival order. Starting takes a singleton lock named after the channel, a named mutex plus a
 * file lock on Unix, then runs a loop that binds a single-instance named pipe, accepts one client,
 * checks its handshake and reads a length-prefixed payload. Each payload becomes a dispatch task
 * that first waits for the one queued before it, so handling of messages never overlaps.
 * _stateChangeSync serializes start, disposal and updates of that chain, and the dispose token
 * source stops both the pipe wait and pending dispatches.
 */
using JaldaLin.Companion.Configuration;
using JaldaLin.Companion.Contexts;
using JaldaLin.Companion.Services;
using JaldaLin.Extensions;
using JaldaLin.Services.Contracts.Companion.General.Requests;
using JaldaLin.Validations;
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

#nullable enable

namespace JaldaLin.Companion.MessageHandling
{
    internal class GlobalInterProcessMessageServer : IGlobalInterProcessMessageServer
    {
        /// <summary>
        /// Lazy defers taking the mutex to the first StartHandlingIncomingMessages call, and
        /// IsValueCreated lets Dispose release it only if that happened. Lazy caches an exception
        /// thrown by the factory, so a failed acquisition is rethrown by every later start.
        /// </summary>
        private readonly Lazy<Mutex> _singletonIpcServerMutex;
        private readonly IInterProcessConfiguration _interProcessConfiguration;
        private readonly ILogger _logger;
        private readonly CancellationTokenSource _disposeCancellationTokenSource;
        private readonly IGlobalMessageDispatcher _globalMessageDispatcher;
        private readonly IGlobalUserAccountDataEncryptionService _localAccountDataCryptoService;
        private readonly IGlobalMessageSerializer _messageSerializer;
        /// <summary>
        /// Guards _isDisposed in Dispose, starting the receive loop and replacing _msgDispatchTask,
        /// so disposal cannot interleave with a start or with queuing a message.
        /// </summary>
        private readonly object _stateChangeSync;

        private bool _isDisposed;
        /// <summary>
        /// Set only on Unix after the file lock succeeds; closing it in Dispose drops the lock for
        /// the next instance.
        /// </summary>
        private FileStream? _singletonLockFile;
        /// <summary>
        /// Both begin as completed tasks, so the first start sees no running loop and the first
        /// dispatch has nothing to wait for.
        /// </summary>
        private Task _msgRecvTask;
        private Task _msgDispatchTask;

        public GlobalInterProcessMessageServer(
            IInterProcessConfiguration interProcessConfiguration,
            IGlobalMessageSerializer messageSerializer,
            IGlobalUserAccountDataEncryptionService localAccountDataCryptoService,
            IGlobalMessageDispatcher globalMessageDispatcher,
            ILogger<IGlobalInterProcessMessageServer> logger)
        {
            Requires.NotNull(interProcessConfiguration, nameof(interProcessConfiguration));
            Requires.NotNull(logger, nameof(logger));
            Requires.NotNull(localAccountDataCryptoService, nameof(localAccountDataCryptoService));
            Requires.NotNull(globalMessageDispatcher, nameof(globalMessageDispatcher));
            Requires.NotNull(messageSerializer, nameof(messageSerializer));

            _logger = logger;
            _messageSerializer = messageSerializer;
            _localAccountDataCryptoService = localAccountDataCryptoService;
            _globalMessageDispatcher = globalMessageDispatcher;

            _interProcessConfiguration = interProcessConfiguration;
            _disposeCancellationTokenSource = new CancellationTokenSource();

            _singletonIpcServerMutex = new Lazy<Mutex>(this.AcquireAccountSingletonMutex);
            _stateChangeSync = new object();

            _msgRecvTask = Task.CompletedTask;
            _msgDispatchTask = Task.CompletedTask;
        }

        /// <summary>
        /// Throws ObjectDisposedException after Dispose; otherwise takes the singleton mutex, which
        /// may block for up to the configured server timeout while _stateChangeSync is held, before
        /// any pipe is bound.
        /// </summary>
        public void StartHandlingIncomingMessages(int timeoutMilliseconds)
        {
            lock (_stateChangeSync)
            {
                if (_isDisposed)
                {
                    throw new ObjectDisposedException(nameof(GlobalInterProcessMessageServer));
                }

                //
                // Construct the IPC server singleton instance re-entrancy primitives,
                // to ensure that a unique IPC server instance is (ideally) always running.
                //
                GC.KeepAlive(_singletonIpcServerMutex.Value);

                // Only one receive loop runs: while it runs this call does nothing, and once it
                // has completed, for instance after a startup failure, a later call starts a fresh
                // loop.
                if (_msgRecvTask.IsCompleted)
                {
                    _msgRecvTask = this.ListenForIncomingMessageFromNewClientAsync(timeoutMilliseconds);

                    // The loop runs synchronously until its first real await, so a bind failure
                    // without retries has already faulted the task and GetResult rethrows it to
                    // the caller. A failure after a retry delay is seen only through the stored
                    // task.
                    if (_msgRecvTask.IsCompleted)
                    {
                        _msgRecvTask.GetAwaiter().GetResult();
                    }
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Cancel comes first so WaitForConnectionAsync and waiting dispatches stop; the mutex is
        /// released and closed only if it was acquired.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            lock (_stateChangeSync)
            {
                if (disposing &&
                    !_isDisposed)
                {
                    _isDisposed = true;

                    //
                    // Stop all background threads and release unmanaged resources promptly.
                    //
                    _disposeCancellationTokenSource.Cancel();

                    if (_singletonIpcServerMutex.IsValueCreated)
                    {
                        try
                        {
                            // A Mutex belongs to the thread that acquired it, so ReleaseMutex
                            // throws when Dispose runs on another thread; that is logged and
                            // disposal continues.
                            _singletonIpcServerMutex.Value.ReleaseMutex();
                        }
                        catch (Exception)
                        {
                            _logger.LogError("Unable to release the acquired mutex.");
                        }

                        _singletonIpcServerMutex.Value.Dispose();
                    }

                    _singletonLockFile?.Dispose();

                    _disposeCancellationTokenSource.Dispose();
                }
            }
        }

        /// <summary>
        /// firstAttempt stays true until the pipe is bound once. Until then an IOException from
        /// creating the pipe, which a second instance gets while one is bound, is retried until
        /// timeoutMilliseconds have passed, and a final failure faults the task. Afterwards each
        /// failure is logged and the loop serves the next client, stopping only once _isDisposed is
        /// set.
        /// </summary>
        private async Task ListenForIncomingMessageFromNewClientAsync(int timeoutMilliseconds)
        {
            bool firstAttempt = true;

            while (!_isDisposed)
            {
                NamedPipeServerStream? pipeStream = null;

                try
                {
                    //
                    // Attempt to create an IPC pipe server and start listening for incoming
                    // messages from new client connections.
                    //
                    Stopwatch attemptStopwatch = new Stopwatch();
                    attemptStopwatch.Start();

                    bool retry;

                    do
                    {
                        try
                        {
                            pipeStream = new NamedPipeServerStream(
                                _interProcessConfiguration.InterProcessCommunicationChannelName,
                                PipeDirection.InOut,
                                maxNumberOfServerInstances: 1,
                                PipeTransmissionMode.Byte,
                                PipeOptions.WriteThrough | (PipeOptions)0x20000000 /* CurrentUserOnly, missing from net48 */ | PipeOptions.Asynchronous);

                            retry = false;
                        }
                        catch (IOException ex)
                        {
                            // With a 2000 ms timeout each failed bind waits 200 ms, giving about
                            // ten attempts before the already-started exception; below 10 ms the
                            // delay is zero and attempts follow directly. Once firstAttempt is
                            // false, one IOException ends the retry.
                            retry = firstAttempt && attemptStopwatch.ElapsedMilliseconds < timeoutMilliseconds;

                            if (retry)
                            {
                                //
                                // The current instance of the program has just been initiated as the
                                // main instance, and will launch an IPC server instance for other
                                // instances to be able to communicate with. However, it's possible that
                                // the process infrastructure has been busy and delayed the process and
                                // therefore this pipe server instance has not been cleaned up after an old
                                // process instance was killed. Retry after another 1/10th of the IPC timeout.
                                //

                                await Task.Delay(timeoutMilliseconds / 10);
                            }
                            else
                            {
                                attemptStopwatch.Stop();

                                throw new Exceptions.InterProcessCommunication.JaldaLinCompanionIpcServerAlreadyStartedException(
                                    message: null, innerException: ex);
                            }
                        }
                    }
                    while (retry);

                    attemptStopwatch.Stop();

                    // The pipe is bound, so later failures are per-client and not fatal.
                    firstAttempt = false;

                    // The wait ends when a client connects or disposal cancels it; that
                    // cancellation reaches the catch, stays silent because _isDisposed is set, and
                    // the loop then exits.
                    await pipeStream!.WaitForConnectionAsync(_disposeCancellationTokenSource.Token)
                        .ConfigureAwait(continueOnCapturedContext: false);

                    //
                    // Read the serialized message from the client.
                    //
                    using (BinaryReader reader = new BinaryReader(pipeStream, Encoding.UTF8, leaveOpen: true))
                    {
                        // ReadBytes returns a shorter array if the client closes early, so a short
                        // or different prefix fails the comparison; the protocol exception is
                        // logged and the next client is served.
                        byte[] receivedHandshakeBuffer = reader.ReadBytes(_interProcessConfiguration.InterProcessHandshake.Length);

                        if (!receivedHandshakeBuffer.SequenceEqual(_interProcessConfiguration.InterProcessHandshake))
                        {
                            throw new Exceptions.InterProcessCommunication.JaldaLinCompanionIpcInvalidProtocolException();
                        }

                        //
                        // Read the encrypted serialized message length.
                        //
                        int encryptedSerializedMessageLength = reader.ReadInt32();

                        //
                        // Read the encrypted serialized message.
                        //
                        byte[] encryptedSerializedMessageBuffer = reader.ReadBytes(encryptedSerializedMessageLength);

                        // The dispatch is chained, not awaited, so the loop returns to accepting
                        // clients while earlier messages are processed.
                        lock (_stateChangeSync)
                        {
                            //
                            // Queue the message for processing.
                            //
                            _msgDispatchTask = this.DispatchMessageAsync(_msgDispatchTask, encryptedSerializedMessageBuffer);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception caused by disposal is dropped without logging and the while
                    // condition ends the loop.
                    if (!_isDisposed)
                    {
                        //
                        // We've encountered some exception while serving a client connection;
                        // log it and, unless this was the very first attempt, keep serving.
                        //

                        _logger.LogError(
                            ex,
                            "The IPC server has failed." +
                            (firstAttempt ? string.Empty : " A new instance will be started."));

                        // Only a failure to bind the pipe in the first iteration faults the
                        // receive task.
                        if (firstAttempt)
                        {
                            //
                            // If we cannot even bind our IPC server to begin with, there's
                            // no point in going further; the startup has failed.
                            //
                            throw;
                        }
                    }

                    //
                    // Loop again, retrying a failed IPC connection attempt.
                    //
                    continue;
                }
                finally
                {
                    // Disposing each server pipe frees the single allowed instance so the next
                    // iteration can bind the name again; this also runs on the continue path.
                    pipeStream?.Dispose();
                }

                //
                // Initiate a new client session.
                //
                pipeStream = null;
            }
        }

        /// <summary>
        /// Receives the task of the message queued before it, which chains messages one after
        /// another in arrival order.
        /// </summary>
        private async Task DispatchMessageAsync(
            Task prevMsgDispatchTask,
            byte[] encryptedSerializedMessage)
        {
            // Returns control at once, so decryption and handling do not run while the receive
            // loop holds _stateChangeSync.
            await Task.Yield();

            string? decryptedSerializedMessage = null;

            try
            {
                CancellationToken disposeCancellationToken = _disposeCancellationTokenSource.Token;

                using (Extensions.CancellationTokenTaskRegistration disposeTaskRegistration = disposeCancellationToken.ToTask())
                {
                    // WhenAny does not throw for a faulted predecessor, so one failed message does
                    // not block the next; disposal instead fails each message still waiting here
                    // with OperationCanceledException.
                    Task awaitedTask = await Task.WhenAny(prevMsgDispatchTask, disposeTaskRegistration.Task)
                        .ConfigureAwait(continueOnCapturedContext: false);

                    if (awaitedTask == disposeTaskRegistration.Task)
                    {
                        disposeCancellationToken.ThrowIfCancellationRequested();
                    }

                    //
                    // Decrypt the serialized message.
                    //
                    byte[] decryptedSerializedMessageBytes = _localAccountDataCryptoService.DecryptData(encryptedSerializedMessage);

                    //
                    // Convert the message bytes to a string.
                    //
                    decryptedSerializedMessage = Encoding.UTF8.GetString(decryptedSerializedMessageBytes);

                    //
                    // Deserialize the message.
                    //
                    IReadOnlyMessageContext ipcMessage = _messageSerializer.DeserializeMessage(decryptedSerializedMessage);

                    // Only request messages are accepted; any other message fails this dispatch
                    // with InvalidOperationException, logged below.
                    if (!(ipcMessage.Message is RequestMessage requestMessage))
                    {
                        throw new InvalidOperationException(
                            $"The IPC server received an unsupported message '{ipcMessage.Message}'.");
                    }

                    //
                    // Handle the incoming message.
                    //
                    await _globalMessageDispatcher.ProcessMessageAsync(
                            ipcMessage.CloneFor(
                                requestMessage,
                                new JaldaLin.Services.Contracts.Companion.General.Contexts.MessageContext[]
                                {
                                    new ProcessingStageMessageContext(),
                                }));
                }
            }
            catch (Exception ex)
            {
                // The logged text is empty when decryption or decoding failed; rethrowing faults
                // this task, which the next message ignores.
                _logger.LogError(ex, $"The IPC server failed to process message '{decryptedSerializedMessage}'");

                throw;
            }
        }

        /// <summary>
        /// The mutex is named after the channel plus "_Mutex". A newly created mutex is owned at
        /// once; an existing one is waited on for up to the configured timeout and, if still held,
        /// the server counts as already started. On failure an owned mutex is released, it is
        /// disposed, and the exception is rethrown.
        /// </summary>
        private Mutex AcquireAccountSingletonMutex()
        {
            string singletonMutexName = _interProcessConfiguration.InterProcessCommunicationChannelName + "_Mutex";

            bool hasCreatedNew;

            _logger.LogInformation("Attempting to acquire the singleton main app mutex.");

            Mutex result = new Mutex(initiallyOwned: true, singletonMutexName, out hasCreatedNew);

            try
            {
                // Mono's named mutexes reach no other process; there a file lock stands for the
                // mutex towards other instances.
                if (hasCreatedNew && Environment.OSVersion.Platform == PlatformID.Unix && !TryLockSingletonFile(singletonMutexName))
                {
                    throw new Exceptions.InterProcessCommunication.JaldaLinCompanionIpcServerAlreadyStartedException();
                }

                if (!hasCreatedNew)
                {
                    // WaitOne returns false on timeout; true means this thread now owns the mutex.
                    hasCreatedNew = result.WaitOne(_interProcessConfiguration.InterProcessCommunicationServerTimeout);

                    if (!hasCreatedNew)
                    {
                        throw new Exceptions.InterProcessCommunication.JaldaLinCompanionIpcServerAlreadyStartedException();
                    }
                }
            }
            catch (AbandonedMutexException ex)
            {
                // Thrown by WaitOne when a previous owner ended without releasing; this thread
                // then holds the mutex, so it is returned as acquired.
                _logger.LogInformation(
                    ex,
                    "The singleton main app mutex was abandoned by an old instance of the application, continuing operation.");

                hasCreatedNew = true;
            }
            catch
            {
                try
                {
                    try
                    {
                        // hasCreatedNew is true here only when this thread owns the mutex, newly
                        // created or won by WaitOne, so an unowned mutex is never released.
                        if (hasCreatedNew)
                        {
                            result.ReleaseMutex();
                        }
                    }
                    finally
                    {
                        result.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogWarning(
                        ex,
                        "An error has occurred while trying to clean up the singleton mutex as we failed to acquire it.");
                }

                throw;
            }
            return result;
        }

        /// <summary>
        /// Locks a file named after the mutex in the temp folder until disposal or process exit;
        /// false when another process holds the lock.
        /// </summary>
        private bool TryLockSingletonFile(string singletonMutexName)
        {
            // FileShare.ReadWrite lets every instance open the file, so the lock on its first byte
            // decides which process wins; Lock throws IOException while another process holds that
            // range.
            var lockFile = new FileStream(Path.Combine(Path.GetTempPath(), singletonMutexName), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);

            try
            {
                lockFile.Lock(0, 1);
                // Kept so Dispose can close it, which ends the lock.
                _singletonLockFile = lockFile;
                return true;
            }
            catch (IOException)
            {
                lockFile.Dispose();
                return false;
            }
        }
    }
}
