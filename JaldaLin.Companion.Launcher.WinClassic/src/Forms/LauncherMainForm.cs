using JaldaLin.Companion.Configuration;
using JaldaLin.Companion.Launcher;
using JaldaLin.Companion.Launcher.WinClassic.CommandLine;
using JaldaLin.Companion.Launcher.WinClassic.Configuration;
using JaldaLin.Companion.Platform;
using JaldaLin.Validations;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace JaldaLin.Companion.Launcher.WinClassic.Forms
{
    /// <summary>
    /// The launcher's progress window: once shown it runs the action set named on the command line,
    /// keeps the ExitCode of the outcome and closes.
    /// </summary>
    internal class LauncherMainForm : Form, IGlobalMainWindowForm
    {
        private readonly ILauncherActionSetRunner _actionSetRunner;
        private readonly LauncherActionSetRunnerConfiguration _runnerConfiguration;
        private readonly ILogger _logger;

        public LauncherMainForm(
            ILauncherActionSetRunner actionSetRunner,
            LauncherExecuteCommandLineOptions options,
            IPlatformEnvVarResolver envVarResolver,
            ILogger<LauncherActionSetRunnerConfiguration> runnerConfigurationLogger,
            ILogger<LauncherMainForm> logger)
        {
            Requires.NotNull(actionSetRunner, nameof(actionSetRunner));
            Requires.NotNull(options, nameof(options));
            Requires.NotNull(logger, nameof(logger));

            _actionSetRunner = actionSetRunner;
            _logger = logger;
            // Environment variables and companion aliases in the argument are expanded here.
            _runnerConfiguration = new LauncherActionSetRunnerConfiguration(envVarResolver, runnerConfigurationLogger);
            _runnerConfiguration.SetActionSetFolder(options.ActionSetFolderPath);

            InitializeComponent();
        }

        /// <summary>
        /// GenericError until the action set has run.
        /// </summary>
        public ExitCode ExitCode { get; private set; } = ExitCode.GenericError;

        protected override async void OnShown(EventArgs e)
        {
            base.OnShown(e);

            try
            {
                ExitCode = await ProcessActionSetAsync(_actionSetRunner, _runnerConfiguration.ActionSetFolderPath, _logger);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "The action set could not be executed.");
                ExitCode = ExitCode.GenericActionSetError;
            }
            finally
            {
                Close();
            }
        }

        /// <summary>
        /// Runs the action set folder or package and maps the outcome to an ExitCode; touches no
        /// window.
        /// </summary>
        internal static async Task<ExitCode> ProcessActionSetAsync(ILauncherActionSetRunner actionSetRunner, string actionSetPath, ILogger logger)
        {
            if (!File.Exists(actionSetPath) && !Directory.Exists(actionSetPath))
            {
                logger.LogError($"Action set '{actionSetPath}' does not exist.");
                return ExitCode.ActionSetFolderNotFound;
            }

            var result = await actionSetRunner.ProcessActionSetAsync(actionSetPath);
            logger.LogInformation($"Action set '{actionSetPath}' has {(result.IsSuccessful ? "succeeded" : "failed")}.");

            return result.IsSuccessful ? ExitCode.NoError : ExitCode.GenericActionSetError;
        }

        private void InitializeComponent()
        {
            var statusLabel = new Label { Text = "Applying updates, please wait...", Dock = DockStyle.Top, Height = 30, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
            var progressBar = new ProgressBar { Style = ProgressBarStyle.Marquee, Dock = DockStyle.Bottom, Height = 20 };

            SuspendLayout();
            Text = "JaldaLin Companion Launcher";
            ClientSize = new System.Drawing.Size(360, 60);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(statusLabel);
            Controls.Add(progressBar);
            ResumeLayout(false);
        }
    }
}
