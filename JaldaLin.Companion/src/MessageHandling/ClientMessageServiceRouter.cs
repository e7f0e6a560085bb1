using System;
using System.Threading.Tasks;
using JaldaLin.Companion.Services;
using JaldaLin.Services.Contracts.Companion.Configuration.Requests;
using JaldaLin.Services.Contracts.Companion.FileSystem.Requests;
using JaldaLin.Services.Contracts.Companion.FileWatchers.Requests;
using JaldaLin.Services.Contracts.Companion.HostHandshake.Requests;
using JaldaLin.Services.Contracts.Companion.HostUiService.Requests;
using JaldaLin.Services.Contracts.Companion.WebCalls.Requests;
using JaldaLin.Services.Contracts.Companion.General.Notifications;
using JaldaLin.Services.Contracts.Companion.General.Requests;
using JaldaLin.Validations;

namespace JaldaLin.Companion.MessageHandling
{
    /// <summary>
    /// Routes the requests of one client (its unit of work) to that client's services.
    /// Each request type goes to the service method that takes it; null means the request is not one of
    /// these services'. The services are resolved on first use.
    /// </summary>
    internal class ClientMessageServiceRouter : IClientMessageServiceRouter
    {
        private readonly Lazy<IClientConfigurationService> _clientConfigurationService;
        private readonly Lazy<IClientFileSystemService> _clientFileSystemService;
        private readonly Lazy<IClientFileWatcherService> _clientFileWatcherService;
        private readonly Lazy<IClientHostHandshakeService> _clientHostHandshakeService;
        private readonly Lazy<IClientHostUiService> _clientHostUiService;
        private readonly Lazy<IWebClientService> _webClientService;

        public ClientMessageServiceRouter(Lazy<IClientConfigurationService> clientConfigurationService, Lazy<IClientFileSystemService> clientFileSystemService, Lazy<IClientFileWatcherService> clientFileWatcherService, Lazy<IClientHostHandshakeService> clientHostHandshakeService, Lazy<IClientHostUiService> clientHostUiService, Lazy<IWebClientService> webClientService)
        {
            Requires.NotNull(clientConfigurationService, nameof(clientConfigurationService));
            _clientConfigurationService = clientConfigurationService;
            Requires.NotNull(clientFileSystemService, nameof(clientFileSystemService));
            _clientFileSystemService = clientFileSystemService;
            Requires.NotNull(clientFileWatcherService, nameof(clientFileWatcherService));
            _clientFileWatcherService = clientFileWatcherService;
            Requires.NotNull(clientHostHandshakeService, nameof(clientHostHandshakeService));
            _clientHostHandshakeService = clientHostHandshakeService;
            Requires.NotNull(clientHostUiService, nameof(clientHostUiService));
            _clientHostUiService = clientHostUiService;
            Requires.NotNull(webClientService, nameof(webClientService));
            _webClientService = webClientService;
        }

        public async Task<IReadOnlyMessageContext<NotificationMessage>> TryProcessMessageAsync(IReadOnlyMessageContext<RequestMessage> messageContext)
        {
            Requires.NotNull(messageContext, nameof(messageContext));

            switch (messageContext.Message)
            {
                case ConfigurationResolveKeyRequestMessage message:
                    return await _clientConfigurationService.Value.GetConfigurationKeyValueAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case ConfigurationSetKeyRequestMessage message:
                    return await _clientConfigurationService.Value.SetConfigurationKeyAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case ConfigurationRemoveKeyRequestMessage message:
                    return await _clientConfigurationService.Value.RemoveConfigurationKeyAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case ConfigurationResetRequestMessage message:
                    return await _clientConfigurationService.Value.ResetConfigurationAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case FileSystemConfigureServiceRequestMessage message:
                    return await _clientFileSystemService.Value.ConfigureServiceAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case FileSystemSetInfoRequestMessage message:
                    return await _clientFileSystemService.Value.SetInfoAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case FileSystemCompressFolderRequestMessage message:
                    return await _clientFileSystemService.Value.CompressFolderAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case FileSystemUncompressFileRequestMessage message:
                    return await _clientFileSystemService.Value.UncompressToFolderAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case FileSystemCreateFolderRequestMessage message:
                    return await _clientFileSystemService.Value.CreateFolderAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case FileSystemCreateFileRequestMessage message:
                    return await _clientFileSystemService.Value.CreateFileAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case FileSystemAcquireFileLockRequestMessage message:
                    return await _clientFileSystemService.Value.AcquireFileLockAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case FileSystemListFileLocksRequestMessage message:
                    return await _clientFileSystemService.Value.ListFileLocks(messageContext.CloneFor(message)).ConfigureAwait(false);
                case FileSystemResolveFileLockRequestMessage message:
                    return await _clientFileSystemService.Value.ResolveFileLock(messageContext.CloneFor(message)).ConfigureAwait(false);
                case FileSystemListFolderContentsRequestMessage message:
                    return await _clientFileSystemService.Value.ListFolderContents(messageContext.CloneFor(message)).ConfigureAwait(false);
                case FileSystemDeleteFileRequestMessage message:
                    return await _clientFileSystemService.Value.DeleteFileAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case FileSystemDeleteFolderRequestMessage message:
                    return await _clientFileSystemService.Value.DeleteFolderAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case FileSystemReadFileContentsRequestMessage message:
                    return await _clientFileSystemService.Value.GetFileContentsAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case FileSystemExtractInfoRequestMessage message:
                    return await _clientFileSystemService.Value.GetInfoAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case FileSystemReleaseFileLockRequestMessage message:
                    return await _clientFileSystemService.Value.ReleaseFileLockAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case FileSystemWriteFileContentsRequestMessage message:
                    return await _clientFileSystemService.Value.SetFileContentsAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case FileSystemFileHashRequestMessage message:
                    return await _clientFileSystemService.Value.FileHashAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case FileSystemCopyFileRequestMessage message:
                    return await _clientFileSystemService.Value.FileCopyAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case FileWatcherSetRequestMessage message:
                    return await _clientFileWatcherService.Value.SetFileWatcherAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case FileWatcherResolveRequestMessage message:
                    return await _clientFileWatcherService.Value.GetFileWatcherAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case FileWatcherStartRequestMessage message:
                    return await _clientFileWatcherService.Value.StartFileWatcherAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case FileWatcherStopRequestMessage message:
                    return await _clientFileWatcherService.Value.StopFileWatcherAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case FileWatcherDestroyRequestMessage message:
                    return await _clientFileWatcherService.Value.DestroyFileWatcherAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case FileWatcherListRequestMessage message:
                    return await _clientFileWatcherService.Value.ListRegisteredFileWatchersAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case HandshakeRequestMessage message:
                    return await _clientHostHandshakeService.Value.IdentifyHost(messageContext.CloneFor(message)).ConfigureAwait(false);
                case HostUiSetWindowPropertiesRequestMessage message:
                    return await _clientHostUiService.Value.SetWindowPropertiesAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case HostUiGetWindowPropertiesRequestMessage message:
                    return await _clientHostUiService.Value.GetWindowPropertiesAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case HostUiNavigateUrlRequestMessage message:
                    return await _clientHostUiService.Value.NavigateToUrlAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case WebCallConfigureServiceRequestMessage message:
                    return await _webClientService.Value.ConfigureServiceAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case WebCallListRequestMessage message:
                    return await _webClientService.Value.ListWebCallsAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case WebCallStartRequestMessage message:
                    return await _webClientService.Value.StartWebCallAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case WebCallCancelRequestMessage message:
                    return await _webClientService.Value.CancelWebCallAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case WebCallDestroyRequestMessage message:
                    return await _webClientService.Value.DestroyWebCallAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case WebCallResolveRequestMessage message:
                    return await _webClientService.Value.ResolveWebCallAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                default:
                    return null;
            }
        }
    }
}
