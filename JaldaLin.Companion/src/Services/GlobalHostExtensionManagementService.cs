using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

using JaldaLin.Companion.Configuration;
using JaldaLin.Companion.Exceptions.HostExtensions;
using JaldaLin.Companion.MessageHandling;
using JaldaLin.Companion.Util.InterOp;
using JaldaLin.IO;
using JaldaLin.Services.Contracts.Companion.HostExtensions.Contexts;
using JaldaLin.Services.Contracts.Companion.HostExtensions.Data;
using JaldaLin.Services.Contracts.Companion.HostExtensions.Notifications;
using JaldaLin.Services.Contracts.Companion.HostExtensions.Requests;
using JaldaLin.Validations;

namespace JaldaLin.Companion.Services
{
    /// <summary>
    /// Registers the offline configuration file type with the shell, and keeps the host extensions
    /// the clients set: Quick Access entries, each a folder shortcut named after its display text
    /// and pinned to Explorer's Quick Access. Every extension is recorded on disk under
    /// GlobalConfigurationFolderPath\HostExtensions\&lt;type&gt;\&lt;id&gt;, which is what List reports;
    /// on a host without Quick Access (no shell automation, or a Windows before 10) the record is
    /// kept and the pin is skipped with a warning.
    /// </summary>
    internal class GlobalHostExtensionManagementService : IGlobalHostExtensionManagementService
    {
        /// <summary>
        /// The association starts the main application with this verb and the file path.
        /// </summary>
        internal const string ImportConfigurationVerbName = "import";

        internal const string OfflineConfigurationProgId = "JaldaLin.Companion.OfflineConfiguration";

        private const string OfflineConfigurationFileTypeDescription = "JaldaLin Companion offline configuration";

        private const string HostExtensionsFolderName = "HostExtensions";
        private const string ExtensionRecordFileName = "extension.json";

        private const string ShellApplicationProgId = "Shell.Application";
        private const string QuickAccessShellFolderName = "shell:::{679f85cb-0220-4080-b29b-5540cc05aab6}";
        private const string PinToQuickAccessVerb = "pintohome";
        private const string UnpinFromQuickAccessVerb = "unpinfromhome";
        private const string FolderShortcutTargetName = "target";

        /// <summary>
        /// The shell class that makes a folder holding target.lnk behave as a link to the target.
        /// </summary>
        private static readonly Guid FolderShortcutClassId = new Guid("0AFACED1-E828-11D1-9187-B532F1E9575D");

        private readonly ILogger _logger;
        private readonly IDiskLayoutConfiguration _diskLayoutConfiguration;
        private readonly SemaphoreSlim _extensionsSync = new SemaphoreSlim(1, 1);

        public GlobalHostExtensionManagementService(ILogger<IGlobalHostExtensionManagementService> logger, IDiskLayoutConfiguration diskLayoutConfiguration)
        {
            Requires.NotNull(logger, nameof(logger));
            Requires.NotNull(diskLayoutConfiguration, nameof(diskLayoutConfiguration));

            _logger = logger;
            _diskLayoutConfiguration = diskLayoutConfiguration;
        }

        /// <summary>
        /// Writes the per-user association (HKCU\Software\Classes) of the offline configuration
        /// extension with the current main application; the shell is told only when a value
        /// changed.
        /// </summary>
        public Task EnsureOfflineConfigurationFileExtensionRegistered()
            => NativeMethods.EnsureAssociationsSetAsync(CreateOfflineConfigurationFileAssociation());

        public Task RemoveOfflineConfigurationFileExtensionRegistration()
            => NativeMethods.RemoveAssociationsAsync(CreateOfflineConfigurationFileAssociation());

        /// <summary>
        /// Adds the extension, or replaces the one with the same id and type.
        /// </summary>
        /// <exception cref="JaldaLinCompanionHostExtensionInvalidIdException">The request carries no usable extension id.</exception>
        /// <exception cref="JaldaLinCompanionHostExtensionInvalidStateException">The target folder does not exist.</exception>
        /// <exception cref="JaldaLinCompanionHostExtensionException">The extension type is not supported.</exception>
        public async Task<IReadOnlyMessageContext<HostExtensionSetNotificationMessage>> SetExtensionAsync(IReadOnlyMessageContext<HostExtensionSetRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            Requires.NotNull(request.Message, nameof(request.Message));

            var configuration = request.Message.ExtensionConfiguration;

            Requires.NotNull(configuration, nameof(request.Message.ExtensionConfiguration));
            Requires.NotNullOrWhiteSpace(configuration.DisplayText, nameof(configuration.DisplayText));
            Requires.NotNullOrEmpty(configuration.TargetFolderPath, nameof(configuration.TargetFolderPath));

            var identity = GetIdentity(request);

            if (!Directory.Exists(configuration.TargetFolderPath))
            {
                throw new JaldaLinCompanionHostExtensionInvalidStateException($"The target folder '{configuration.TargetFolderPath}' does not exist.");
            }

            await _extensionsSync.WaitAsync().ConfigureAwait(false);
            try
            {
                var extensionFolderPath = GetExtensionFolderPath(identity);
                var previousConfiguration = ReadRecord(extensionFolderPath);

                if (previousConfiguration != null)
                {
                    await RemoveFromShellAsync(extensionFolderPath, previousConfiguration).ConfigureAwait(false);
                    FileSystemUtilities.DeleteFolder(extensionFolderPath);
                }

                FileSystemUtilities.CreateFolder(extensionFolderPath);
                File.WriteAllText(Path.Combine(extensionFolderPath, ExtensionRecordFileName), JsonConvert.SerializeObject(configuration, Formatting.Indented));

                await AddToShellAsync(extensionFolderPath, configuration).ConfigureAwait(false);
            }
            finally
            {
                _extensionsSync.Release();
            }

            return request.CloneFor(new HostExtensionSetNotificationMessage { ExtensionConfiguration = configuration });
        }

        /// <exception cref="JaldaLinCompanionHostExtensionInvalidIdException">No extension of that id and type was set.</exception>
        public async Task<IReadOnlyMessageContext<HostExtensionRemovedNotificationMessage>> RemoveExtensionAsync(IReadOnlyMessageContext<HostExtensionRemoveExtensionRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));

            var identity = GetIdentity(request);

            await _extensionsSync.WaitAsync().ConfigureAwait(false);
            try
            {
                var extensionFolderPath = GetExtensionFolderPath(identity);
                var configuration = ReadRecord(extensionFolderPath);

                if (configuration == null)
                {
                    throw new JaldaLinCompanionHostExtensionInvalidIdException($"No {identity.ExtensionType} extension '{identity.ExtensionId}' is set.");
                }

                await RemoveFromShellAsync(extensionFolderPath, configuration).ConfigureAwait(false);
                FileSystemUtilities.DeleteFolder(extensionFolderPath);
            }
            finally
            {
                _extensionsSync.Release();
            }

            return request.CloneFor(new HostExtensionRemovedNotificationMessage());
        }

        /// <summary>
        /// Ids of the extensions of the requested type, in ordinal order; empty when there are none.
        /// </summary>
        public async Task<IReadOnlyMessageContext<HostExtensionListedNotificationMessage>> ListExtensionsAsync(IReadOnlyMessageContext<HostExtensionListRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            Requires.NotNull(request.Message, nameof(request.Message));

            string[] extensionIds;

            await _extensionsSync.WaitAsync().ConfigureAwait(false);
            try
            {
                var typeFolderPath = Path.Combine(_diskLayoutConfiguration.GlobalConfigurationFolderPath, HostExtensionsFolderName, request.Message.ExtensionType.ToString());

                extensionIds = Directory.Exists(typeFolderPath)
                    ? Directory.GetDirectories(typeFolderPath)
                        .Where(folderPath => File.Exists(Path.Combine(folderPath, ExtensionRecordFileName)))
                        .Select(Path.GetFileName)
                        .OrderBy(id => id, StringComparer.Ordinal)
                        .ToArray()
                    : Array.Empty<string>();
            }
            finally
            {
                _extensionsSync.Release();
            }

            return request.CloneFor(new HostExtensionListedNotificationMessage { HostExtensionIds = extensionIds });
        }

        private FileAssociation CreateOfflineConfigurationFileAssociation()
        {
            var mainApplicationFilePath = _diskLayoutConfiguration.MainApplicationCurrentVersionFilePath;

            return new FileAssociation(
                CompanionConstants.OfflineClientConfigurationFileExtension,
                OfflineConfigurationProgId,
                OfflineConfigurationFileTypeDescription,
                mainApplicationFilePath,
                ImportConfigurationVerbName,
                mainApplicationFilePath);
        }

        /// <summary>
        /// The id becomes a folder name, so it must be one; only Quick Access extensions exist.
        /// </summary>
        private static HostExtensionIdentityMessageContext GetIdentity(IReadOnlyMessageContext request)
        {
            var identity = request.HasContext<HostExtensionIdentityMessageContext>()
                ? request.GetContext<HostExtensionIdentityMessageContext>()
                : null;

            var extensionId = identity?.ExtensionId;

            if (string.IsNullOrWhiteSpace(extensionId) ||
                extensionId == "." || extensionId == ".." ||
                extensionId.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 ||
                extensionId.IndexOfAny(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }) >= 0)
            {
                throw new JaldaLinCompanionHostExtensionInvalidIdException();
            }

            if (identity.ExtensionType != HostExtensionType.QuickAccess)
            {
                throw new JaldaLinCompanionHostExtensionException($"The host extension type '{identity.ExtensionType}' is not supported.");
            }

            return identity;
        }

        private string GetExtensionFolderPath(HostExtensionIdentityMessageContext identity)
            => Path.Combine(_diskLayoutConfiguration.GlobalConfigurationFolderPath, HostExtensionsFolderName, identity.ExtensionType.ToString(), identity.ExtensionId);

        private static HostExtensionConfiguration ReadRecord(string extensionFolderPath)
        {
            var recordFilePath = Path.Combine(extensionFolderPath, ExtensionRecordFileName);

            return File.Exists(recordFilePath)
                ? JsonConvert.DeserializeObject<HostExtensionConfiguration>(File.ReadAllText(recordFilePath))
                : null;
        }

        /// <summary>
        /// The folder Quick Access shows: named after the display text, inside the extension's
        /// folder.
        /// </summary>
        private static string GetShortcutFolderPath(string extensionFolderPath, HostExtensionConfiguration configuration)
        {
            var invalidCharacters = Path.GetInvalidFileNameChars();
            var folderName = new string(configuration.DisplayText.Trim().Select(character => invalidCharacters.Contains(character) ? '_' : character).ToArray());

            return Path.Combine(extensionFolderPath, folderName);
        }

        private async Task AddToShellAsync(string extensionFolderPath, HostExtensionConfiguration configuration)
        {
            if (!await IsQuickAccessAvailableAsync().ConfigureAwait(false))
            {
                _logger.LogWarning("Quick Access is not available on this host; the extension '{0}' is recorded but not pinned.", configuration.DisplayText);
                return;
            }

            var shortcutFolderPath = GetShortcutFolderPath(extensionFolderPath, configuration);

            // A folder holding target.lnk, marked with the folder shortcut class, opens the
            // target; pinned, it shows in Quick Access under its own name.
            await NativeMethods.CreateShortcutAsync(shortcutFolderPath, FolderShortcutTargetName, configuration.TargetFolderPath, null).ConfigureAwait(false);

            await InterOpExecutionHelper.ExecuteAsync(() =>
            {
                var classIdPointer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(Guid)));

                try
                {
                    Marshal.StructureToPtr(FolderShortcutClassId, classIdPointer, false);

                    var settings = new SHFOLDERCUSTOMSETTINGS
                    {
                        dwSize = (uint)Marshal.SizeOf(typeof(SHFOLDERCUSTOMSETTINGS)),
                        dwMask = FOLDERCUSTOMSETTINGSMASK.FCSM_CLSID,
                        pclsid = classIdPointer
                    };

                    NativeMethods.SHGetSetFolderCustomSettings(ref settings, shortcutFolderPath, FCS.FCS_FORCEWRITE);
                }
                finally
                {
                    Marshal.FreeCoTaskMem(classIdPointer);
                }
            }).ConfigureAwait(false);

            await NativeMethods.ExecuteVerbOnShellFolderAsync(shortcutFolderPath, PinToQuickAccessVerb).ConfigureAwait(false);
        }

        private async Task RemoveFromShellAsync(string extensionFolderPath, HostExtensionConfiguration configuration)
        {
            if (!await IsQuickAccessAvailableAsync().ConfigureAwait(false))
            {
                return;
            }

            // Unpinning a folder that is not pinned finds no item and does nothing.
            await NativeMethods.ExecuteVerbOnShellChildItemAsync(QuickAccessShellFolderName, GetShortcutFolderPath(extensionFolderPath, configuration), UnpinFromQuickAccessVerb).ConfigureAwait(false);
        }

        private static async Task<bool> IsQuickAccessAvailableAsync()
        {
            try
            {
                // Without the shell automation object there is nothing to pin into.
                if (Type.GetTypeFromProgID(ShellApplicationProgId) == null)
                {
                    return false;
                }
            }
            catch (NotImplementedException)
            {
                // Runtimes without COM activation (Mono) have no shell automation either.
                return false;
            }

            // A Windows without Quick Access fails to resolve its shell folder.
            return await NativeMethods.IsShellFolderAvailableAsync(QuickAccessShellFolderName).ConfigureAwait(false);
        }
    }
}
