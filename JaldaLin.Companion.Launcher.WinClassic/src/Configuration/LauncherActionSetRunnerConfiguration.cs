/*
 * Holds the action set folder path after expanding environment variables through the injected
 * resolver. The path stays null until SetActionSetFolder is called, and only that method can set
 * it.
 */
using JaldaLin.Companion.Platform;
using JaldaLin.Validations;
using Microsoft.Extensions.Logging;

namespace JaldaLin.Companion.Launcher.WinClassic.Configuration
{
    internal class LauncherActionSetRunnerConfiguration
    {
        private readonly IPlatformEnvVarResolver _envResolver;
        private readonly ILogger<LauncherActionSetRunnerConfiguration> _logger;

        public LauncherActionSetRunnerConfiguration(IPlatformEnvVarResolver envResolver, ILogger<LauncherActionSetRunnerConfiguration> logger)
        {
            Requires.NotNull(envResolver, nameof(envResolver));
            Requires.NotNull(logger, nameof(logger));

            _envResolver = envResolver;
            _logger = logger;
        }

        public void SetActionSetFolder(string actionSetFolderPath)
        {
            Requires.NotNull(actionSetFolderPath, nameof(actionSetFolderPath));

            // Resolving before storing means code that reads ActionSetFolderPath gets the expanded
            // path and never has to call the resolver itself.
            actionSetFolderPath = this._envResolver.ResolveString(actionSetFolderPath);
            this.ActionSetFolderPath = actionSetFolderPath;
        }

        public string ActionSetFolderPath { get; private set; }
    }
}
