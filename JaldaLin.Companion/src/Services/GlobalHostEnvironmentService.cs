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
using JaldaLin.Companion.Exceptions.Platform;
using JaldaLin.Companion.MessageHandling;
using JaldaLin.Companion.Platform;
using JaldaLin.Services.Contracts.Companion.HostEnvironment.Contexts;
using JaldaLin.Services.Contracts.Companion.HostEnvironment.Data;
using JaldaLin.Services.Contracts.Companion.HostEnvironment.Notifications;
using JaldaLin.Services.Contracts.Companion.HostEnvironment.Requests;
using JaldaLin.Services.Contracts.Companion.WebCalls.Data;
using JaldaLin.Services.Contracts.Companion.WebCalls.Notifications;
using JaldaLin.Services.Contracts.Companion.WebCalls.Requests;
using Microsoft.Extensions.Logging;
using JaldaLin.Validations;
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
                                        { ExtraCompanionConstants.ClientDataFolder, String.Format(CultureInfo.CurrentCulture, _diskLayoutConfiguration.ClientFolderPathFormat, clientId) }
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
        /// Listens to process launch requests: starts the process, watches it for up to
        /// MaxMonitoringMilliseconds (not at all when null), captures the redirected output and applies
        /// the launch's success rules. The process id goes back in a process identity context.
        /// </summary>
        public async Task<IReadOnlyMessageContext<HostEnvironmentProcessLaunchedNotificationMessage>> LaunchProcessAsync(IReadOnlyMessageContext<HostEnvironmentLaunchProcessRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            Requires.NotNull(request.Message, nameof(request.Message));
            var launchInfo = request.Message.LaunchProcessInfo;
            Requires.NotNull(launchInfo, nameof(request.Message.LaunchProcessInfo));
            Requires.NotNullOrEmpty(launchInfo.FileName, nameof(launchInfo.FileName));

            var startInfo = new ProcessStartInfo(_envVarResolver.ResolveString(launchInfo.FileName))
            {
                Arguments = WinClassicPlatformUtilities.JoinArguments(launchInfo.Arguments),
                CreateNoWindow = launchInfo.CreateNoWindow,
                UseShellExecute = launchInfo.UseShellExecute,
                RedirectStandardOutput = launchInfo.RedirectStandardOutput,
                RedirectStandardError = launchInfo.RedirectStandardError,
                WindowStyle = launchInfo.WindowStyle ?? ProcessWindowStyle.Normal,
                Verb = launchInfo.Verb ?? string.Empty,
                WorkingDirectory = string.IsNullOrEmpty(launchInfo.WorkingDirectory) ? string.Empty : _envVarResolver.ResolveString(launchInfo.WorkingDirectory),
            };

            Process process;
            try
            {
                process = Process.Start(startInfo) ?? throw new JaldaLinCompanionPlatformProcessLaunchException($"No process was started for '{startInfo.FileName}'.");
            }
            catch (Exception ex) when (!(ex is JaldaLinCompanionPlatformProcessLaunchException))
            {
                throw new JaldaLinCompanionPlatformProcessLaunchException($"The process '{startInfo.FileName}' could not be launched.", ex);
            }

            _launchedProcesses[process.Id] = launchInfo;
            var standardOutput = launchInfo.RedirectStandardOutput ? process.StandardOutput.ReadToEndAsync() : Task.FromResult<string>(null);
            var standardError = launchInfo.RedirectStandardError ? process.StandardError.ReadToEndAsync() : Task.FromResult<string>(null);
            var hasExited = await Task.Run(() => process.WaitForExit(launchInfo.MaxMonitoringMilliseconds ?? 0)).ConfigureAwait(false);

            if (!hasExited && launchInfo.FailIfNotExitedAfterMaxMonitoring)
            {
                throw new JaldaLinCompanionPlatformProcessLaunchException($"The process '{startInfo.FileName}' did not exit within {launchInfo.MaxMonitoringMilliseconds} ms.");
            }

            var exitCode = hasExited ? process.ExitCode : (int?)null;
            var output = hasExited ? Truncate(await standardOutput.ConfigureAwait(false), launchInfo.MaxRedirectStandardOutputCharacters) : null;
            var error = hasExited ? Truncate(await standardError.ConfigureAwait(false), launchInfo.MaxRedirectStandardErrorCharacters) : null;

            if (exitCode.HasValue && launchInfo.SuccessExitCodes != null && launchInfo.SuccessExitCodes.Length > 0 && !launchInfo.SuccessExitCodes.Contains(exitCode.Value))
            {
                throw new JaldaLinCompanionPlatformProcessLaunchException($"The process '{startInfo.FileName}' exited with the code {exitCode}.");
            }

            if (launchInfo.FailIfStandardErrorContainsData && !string.IsNullOrEmpty(error))
            {
                throw new JaldaLinCompanionPlatformProcessLaunchException($"The process '{startInfo.FileName}' wrote to its standard error: {error}");
            }

            return request.CloneFor(new HostEnvironmentProcessLaunchedNotificationMessage
            {
                LaunchProcessInfo = launchInfo,
                ExitCode = exitCode,
                StandardOutput = output,
                StandardError = error
            }, new HostEnvironmentProcessIdentityMessageContext { ProcessId = process.Id });
        }

        /// <summary>
        /// Listens to process information requests; the process comes from the process identity context.
        /// </summary>
        public Task<IReadOnlyMessageContext<HostEnvironmentProcessInfoNotificationMessage>> GetProcessInfoAsync(IReadOnlyMessageContext<HostEnvironmentGetProcessInfoRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            var process = GetProcess(request);
            var hasExited = process.HasExited;
            _launchedProcesses.TryGetValue(process.Id, out var launchInfo);

            return Task.FromResult(request.CloneFor(new HostEnvironmentProcessInfoNotificationMessage
            {
                ProcessInfo = new HostEnvironmentProcessInfo
                {
                    HasExited = hasExited,
                    ExitCode = hasExited ? process.ExitCode : (int?)null,
                    MainWindowTitle = hasExited ? null : process.MainWindowTitle,
                    PartialLaunchInformation = launchInfo,
                    StartTime = process.StartTime,
                    EndTime = hasExited ? process.ExitTime : (DateTimeOffset?)null
                }
            }));
        }

        /// <summary>
        /// Listens to process termination requests: a kill, or a request to close the main window.
        /// </summary>
        public async Task<IReadOnlyMessageContext<HostEnvironmentProcessTerminatedNotificationMessage>> CloseProcessAsync(IReadOnlyMessageContext<HostEnvironmentTerminateProcessRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            Requires.NotNull(request.Message, nameof(request.Message));
            var process = GetProcess(request);

            try
            {
                if (!process.HasExited && (request.Message.KillProcess || !process.CloseMainWindow()))
                {
                    if (!request.Message.KillProcess)
                    {
                        throw new JaldaLinCompanionPlatformUnableToTerminateProcessException($"The process {process.Id} has no main window to close.");
                    }
                    process.Kill();
                }
                await Task.Run(() => process.WaitForExit(ProcessCloseWaitMilliseconds)).ConfigureAwait(false);
            }
            catch (Exception ex) when (!(ex is JaldaLinCompanionPlatformUnableToTerminateProcessException))
            {
                throw new JaldaLinCompanionPlatformUnableToTerminateProcessException($"The process {process.Id} could not be terminated.", ex);
            }

            return request.CloneFor(new HostEnvironmentProcessTerminatedNotificationMessage());
        }

        private static Process GetProcess(IReadOnlyMessageContext request)
        {
            var processId = request.GetContext<HostEnvironmentProcessIdentityMessageContext>().ProcessId;
            try
            {
                return Process.GetProcessById(processId);
            }
            catch (ArgumentException ex)
            {
                throw new JaldaLinCompanionHostEnvironmentInvalidProcessIdException(null, ex);
            }
        }

        private static string Truncate(string text, int? maxCharacters)
            => text != null && maxCharacters.HasValue && text.Length > maxCharacters.Value ? text.Substring(0, maxCharacters.Value) : text;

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
                                .Select(delegate (Process process)
                                {
                                    int? processId = null;

                                    try
                                    {
                                        processId = process.Id;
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


        private const int ProcessCloseWaitMilliseconds = 5000;
        private readonly ConcurrentDictionary<int, HostEnvironmentLaunchProcessInfo> _launchedProcesses = new ConcurrentDictionary<int, HostEnvironmentLaunchProcessInfo>();
        private readonly ILogger _logger;
        #pragma warning disable S4487
        private readonly IPlatformEnvVarResolver _envVarResolver;
        private readonly IDiskLayoutConfiguration _diskLayoutConfiguration;
        #pragma warning restore S4487

    }
}
