using System;
using System.Threading.Tasks;
using JaldaLin.Companion.Services;
using JaldaLin.Services.Contracts.Companion.Configuration.Requests;
using JaldaLin.Services.Contracts.Companion.HostEnvironment.Requests;
using JaldaLin.Services.Contracts.Companion.HostExtensions.Requests;
using JaldaLin.Services.Contracts.Companion.HostUiService.Requests;
using JaldaLin.Services.Contracts.Companion.Logging.Requests;
using JaldaLin.Services.Contracts.Companion.ToastNotifications.Requests;
using JaldaLin.Services.Contracts.Companion.General.Notifications;
using JaldaLin.Services.Contracts.Companion.General.Requests;
using JaldaLin.Validations;

namespace JaldaLin.Companion.MessageHandling
{
    /// <summary>
    /// Routes the requests that the host serves for every client.
    /// Each request type goes to the service method that takes it; null means the request is not one of
    /// these services'. The services are resolved on first use.
    /// </summary>
    internal class GlobalMessageServiceRouter : IGlobalMessageServiceRouter
    {
        private readonly Lazy<IGlobalConfigurationService> _globalConfigurationService;
        private readonly Lazy<IGlobalHostEnvironmentService> _globalHostEnvironmentService;
        private readonly Lazy<IGlobalHostExtensionManagementService> _globalHostExtensionManagementService;
        private readonly Lazy<IGlobalHostNotificationService> _globalHostNotificationService;
        private readonly Lazy<IGlobalLoggingService> _globalLoggingService;
        private readonly Lazy<IGlobalApplicationService> _globalApplicationService;

        public GlobalMessageServiceRouter(Lazy<IGlobalConfigurationService> globalConfigurationService, Lazy<IGlobalHostEnvironmentService> globalHostEnvironmentService, Lazy<IGlobalHostExtensionManagementService> globalHostExtensionManagementService, Lazy<IGlobalHostNotificationService> globalHostNotificationService, Lazy<IGlobalLoggingService> globalLoggingService, Lazy<IGlobalApplicationService> globalApplicationService)
        {
            Requires.NotNull(globalConfigurationService, nameof(globalConfigurationService));
            _globalConfigurationService = globalConfigurationService;
            Requires.NotNull(globalHostEnvironmentService, nameof(globalHostEnvironmentService));
            _globalHostEnvironmentService = globalHostEnvironmentService;
            Requires.NotNull(globalHostExtensionManagementService, nameof(globalHostExtensionManagementService));
            _globalHostExtensionManagementService = globalHostExtensionManagementService;
            Requires.NotNull(globalHostNotificationService, nameof(globalHostNotificationService));
            _globalHostNotificationService = globalHostNotificationService;
            Requires.NotNull(globalLoggingService, nameof(globalLoggingService));
            _globalLoggingService = globalLoggingService;
            Requires.NotNull(globalApplicationService, nameof(globalApplicationService));
            _globalApplicationService = globalApplicationService;
        }

        public async Task<IReadOnlyMessageContext<NotificationMessage>> TryHandleMessageAsync(IReadOnlyMessageContext<RequestMessage> messageContext)
        {
            Requires.NotNull(messageContext, nameof(messageContext));

            switch (messageContext.Message)
            {
                case ConfigurationListClientsRequestMessage message:
                    return await _globalConfigurationService.Value.ListClientsAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case ConfigurationRegisterClientRequestMessage message:
                    return await _globalConfigurationService.Value.RegisterClientAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case ConfigurationUnregisterClientRequestMessage message:
                    return await _globalConfigurationService.Value.UnregisterClientAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case ConfigurationResolveClientRequestMessage message:
                    return await _globalConfigurationService.Value.ResolveClientAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case HostEnvironmentResolveSpecialFolderRequestMessage message:
                    return await _globalHostEnvironmentService.Value.GetFolderAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case HostEnvironmentResolveEnvironmentVariableRequestMessage message:
                    return await _globalHostEnvironmentService.Value.GetEnvironmentVariableAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case HostEnvironmentListProcessesRequestMessage message:
                    return await _globalHostEnvironmentService.Value.ListRunningProcessesAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case HostEnvironmentLaunchProcessRequestMessage message:
                    return await _globalHostEnvironmentService.Value.LaunchProcessAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case HostEnvironmentGetProcessInfoRequestMessage message:
                    return await _globalHostEnvironmentService.Value.GetProcessInfoAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case HostEnvironmentTerminateProcessRequestMessage message:
                    return await _globalHostEnvironmentService.Value.CloseProcessAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case HostExtensionSetRequestMessage message:
                    return await _globalHostExtensionManagementService.Value.SetExtensionAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case HostExtensionRemoveExtensionRequestMessage message:
                    return await _globalHostExtensionManagementService.Value.RemoveExtensionAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case HostExtensionListRequestMessage message:
                    return await _globalHostExtensionManagementService.Value.ListExtensionsAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case ToastNotificationCreateRequestMessage message:
                    return await _globalHostNotificationService.Value.CreateToastNotificationAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case ToastNotificationDestroyRequestMessage message:
                    return await _globalHostNotificationService.Value.DestroyToastNotificationAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case ToastNotificationResolveRequestMessage message:
                    return await _globalHostNotificationService.Value.ResolveToastNotificationsAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case ToastNotificationListRequestMessage message:
                    return await _globalHostNotificationService.Value.ListToastNotificationsAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case LoggingPersistLogEntryRequestMessage message:
                    return await _globalLoggingService.Value.LogEntryAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                case HostUiExitApplicationRequestMessage message:
                    return await _globalApplicationService.Value.ExitApplicationAsync(messageContext.CloneFor(message)).ConfigureAwait(false);
                default:
                    return null;
            }
        }
    }
}
