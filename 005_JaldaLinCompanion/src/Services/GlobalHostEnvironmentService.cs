using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Threading.Tasks;
using JaldaLin.Companion.Configuration;
using JaldaLin.Companion.Contexts;
using JaldaLin.Companion.Exceptions.General;
using JaldaLin.Companion.Exceptions.HostEnvironment;
using JaldaLin.Companion.MessageHandling;
using JaldaLin.Companion.Platform;
using JaldaLin.Services.Contracts.Companion.HostEnvironment.Notifications;
using JaldaLin.Services.Contracts.Companion.HostEnvironment.Requests;
using JaldaLin.Services.Contracts.Companion.WebCalls.Data;
using JaldaLin.Services.Contracts.Companion.WebCalls.Notifications;
using JaldaLin.Services.Contracts.Companion.WebCalls.Requests;
using Microsoft.Extensions.Logging;
using JaldaLin.Validations;
using File = JaldaLin.IO.File;
using Path = System.IO.Path;

namespace JaldaLin.Companion.Services
{
    internal class GlobalHostEnvironmentService : IGlobalHostEnvironmentService
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalHostEnvironmentService"/> class.
        /// </summary>
        public GlobalHostEnvironmentService(ILogger<IGlobalHostEnvironmentService> logger, IDiskLayoutConfiguration diskLayoutConfiguration, IPlatformEnvVarResolver envVarResolver)
        {
            Requires.NotNull(logger, nameof(logger));
            Requires.NotNull(diskLayoutConfiguration, nameof(diskLayoutConfiguration));
            Requires.NotNull(envVarResolver, nameof(envVarResolver));

            _logger = logger;
            _envVarResolver = envVarResolver;
            _diskLayoutConfiguration = diskLayoutConfiguration;
        }



        /// <summary>
        /// Listens to special folder resolution requests.
        /// </summary>
        public Task<IReadOnlyMessageContext<HostEnvironmentSpecialFolderResolvedNotificationMessage>> GetFolderAsync(IReadOnlyMessageContext<HostEnvironmentResolveSpecialFolderRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            Requires.NotNull(request.Message, nameof(request.Message));

            var specialFolderPath = Environment.GetFolderPath(request.Message.SpecialFolder);

            return Task.FromResult(request.CloneFor(new HostEnvironmentSpecialFolderResolvedNotificationMessage
            {
                SpecialFolder = request.Message.SpecialFolder,
                SpecialFolderPath = specialFolderPath
            }));
        }

        /// <summary>
        /// Listens to environment variable resolution requests.
        /// </summary>
        public Task<IReadOnlyMessageContext<HostEnvironmentVariableResolvedNotificationMessage>> GetEnvironmentVariableAsync(IReadOnlyMessageContext<HostEnvironmentResolveEnvironmentVariableRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            Requires.NotNull(request.Message, nameof(request.Message));
            Requires.NotNullOrEmpty(request.Message.VariableName, nameof(request.Message.VariableName));
            
            #if DEBUG
            _logger.LogDebug("Trying to retrieve environment variable with name: {0}", request.Message.VariableName);
            #endif

            var clientId = request.HasContext<ClientIdMessageContext>() ? request.GetContext<ClientIdMessageContext>().ClientId : null;

            var boundVariables = !string.IsNullOrEmpty(clientId)
                                    ? new Dictionary<string, string>
                                    {
                                        { "%CompanionClientDataFolderPath%", String.Format(CultureInfo.CurrentCulture, _diskLayoutConfiguration.ClientFolderPathFormat, clientId) }
                                    }
                                    : null;

            string value;

            try
            {
                value = _envVarResolver.ResolveString(request.Message.VariableName, boundVariables);
            }
            catch (SecurityException ex)
            {
                throw new JaldaLinCompanionHostEnvironmentVariableNotFoundException(null, ex);
            }

            if (String.IsNullOrEmpty(value))
            {
                throw new JaldaLinCompanionHostEnvironmentVariableNotFoundException();
            }

            return Task.FromResult(request.CloneFor(new HostEnvironmentVariableResolvedNotificationMessage
            {
                VariableName = request.Message.VariableName,
                VariableValue = value
            }));
        }






        /// <summary>
        /// Listens to process listing requests.
        /// </summary>
        public Task<IReadOnlyMessageContext<HostEnvironmentProcessesListedNotificationMessage>> ListRunningProcessesAsync(IReadOnlyMessageContext<HostEnvironmentListProcessesRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            Requires.NotNull(request.Message, nameof(request.Message));

            var processes = string.IsNullOrEmpty(request.Message.ProcessNameFilter)
                    ? Process.GetProcesses()
                    : Process.GetProcessesByName(request.Message.ProcessNameFilter);

            var processIds = processes
                                .Select(delegate (Process processInfo)
                                {
                                    int? processId = null;

                                    try
                                    {
                                        processId = processInfo.Id;
                                    }
                                    catch (Exception ex)
                                    {
                                        _logger.LogWarning(ex, "Unable to extract the process id information for a particular process.");
                                    }

                                    return processId;
                                })
                                .Where(processId => processId.HasValue)
                                .OfType<int>()
                                .ToArray();

            return Task.FromResult(request.CloneFor(new HostEnvironmentProcessesListedNotificationMessage
                {
                    ProcessIds = processIds
                })
            );
        }


        private readonly ILogger _logger;
        #pragma warning disable S4487
        private readonly IPlatformEnvVarResolver _envVarResolver;
        private readonly IDiskLayoutConfiguration _diskLayoutConfiguration;
        #pragma warning restore S4487

    }
}
