using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Forms;

using Microsoft.Extensions.Logging;

using JaldaLin.Companion.MessageHandling;
using JaldaLin.Companion.Configuration;
using JaldaLin.Companion.Contexts;
using JaldaLin.Services.Contracts.Companion.HostHandshake.Notifications;
using JaldaLin.Services.Contracts.Companion.HostHandshake.Requests;
using JaldaLin.Validations;

using OperatingSystem = System.OperatingSystem;

namespace JaldaLin.Companion.Services
{
    /// <summary>
    /// Defines a mechanism of identifying the terminal by providing the host process with the terminal properties
    /// and specification information.
    /// </summary>
    internal class ClientHostHandshakeService : IClientHostHandshakeService
    {
        private readonly ILogger                  _logger;
        private readonly IDiskLayoutConfiguration _diskLayoutConfiguration;
        private readonly IClientContext           _clientContext;

        /// <summary>
        /// Initializes a new <see cref="ClientHostHandshakeService"/> instance.
        /// </summary>
        /// <param name="logger">
        /// The logger instance to use for logging into the console and output files.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <para>
        ///   The <paramref name="logger"/> parameter is <see langword="null"/>.
        ///   The <paramref name="diskLayoutConfiguration"/> parameter is <see langword="null"/>.
        ///   The <paramref name="clientContext"/> parameter is <see langword="null"/>.
        /// </para>
        /// </exception>
        public ClientHostHandshakeService(IClientContext clientContext, ILogger<IClientHostHandshakeService> logger, IDiskLayoutConfiguration diskLayoutConfiguration)
        {
            // All three dependencies are checked before any field is assigned, so a failed
            // construction leaves nothing half set.
            Requires.NotNull(logger, nameof(logger));
            Requires.NotNull(diskLayoutConfiguration, nameof(diskLayoutConfiguration));
            Requires.NotNull(clientContext, nameof(clientContext));

            _clientContext           = clientContext;
            _logger                  = logger;
            _diskLayoutConfiguration = diskLayoutConfiguration;
        }

        /// <summary>
        /// Identifies the terminal instance to the host process upon a start-up connection by providing it
        /// with the terminal properties and supported capabilities.
        /// </summary>
        /// <param name="request">
        /// A <see cref="HandshakeRequestMessage"/> instance to process and transfer to the host.
        /// </param>
        /// <returns>
        /// A handshake notification with host-specific information.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <para>
        ///   The <paramref name="request"/> parameter is <see langword="null"/>.
        /// </para>
        /// </exception>
        public Task<IReadOnlyMessageContext<HandshakeNotificationMessage>> IdentifyHost(IReadOnlyMessageContext<HandshakeRequestMessage> request)
        {
            // The reply is built synchronously and wrapped in a completed task; nothing in this
            // method awaits.
            Requires.NotNull(request, nameof(request));

            var operatingSystem     = Environment.OSVersion;
            // GetVersionInfo throws FileNotFoundException when the launcher or application file is
            // not on disk, which fails the handshake.
            var launcherFileInfo    = FileVersionInfo.GetVersionInfo(_diskLayoutConfiguration.LauncherFilePath);
            var applicationFileInfo = FileVersionInfo.GetVersionInfo(_diskLayoutConfiguration.MainApplicationCurrentVersionFilePath);

            // CloneFor builds the response context from the request context.
            var responseContext = request.CloneFor(
                new HandshakeNotificationMessage()
                {
                    ClientId                       = _clientContext.ClientId,

                    OperatingSystemPlatform        = OperatingSystemPlatform.Windows,
                    OperatingSystemMajorVersion    = operatingSystem.Version.Major,
                    OperatingSystemMinorVersion    = operatingSystem.Version.Minor,

                    ApplicationHostApiVersion      = 1,
                    ApplicationHostAppMajorVersion = applicationFileInfo.FileMajorPart,
                    ApplicationHostAppMinorVersion = applicationFileInfo.FileMinorPart,
                    ApplicationHostAppBuildVersion = applicationFileInfo.FileBuildPart,
                    ApplicationHostLauncherMajorVersion = launcherFileInfo.FileMajorPart,
                    ApplicationHostLauncherMinorVersion = launcherFileInfo.FileMinorPart,

                    WorkspaceWidth                 = SystemInformation.VirtualScreen.Width,
                    WorkspaceHeight                = SystemInformation.VirtualScreen.Height,
                    ApplicationHostApp64Bit        = Environment.Is64BitProcess
                }
            );

            return Task.FromResult(responseContext);
        }
    }
}
