using CommandLine;
using JaldaLin.Application.Ioc;
using JaldaLin.Companion.Configuration;
using JaldaLin.Companion.Launcher.WinClassic.CommandLine;
using JaldaLin.Companion.Launcher.WinClassic.Configuration;
using JaldaLin.Companion.Launcher.WinClassic.Forms;
using JaldaLin.Ioc;
using JaldaLin.Multithreading;
using JaldaLin.Validations;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Windows.Forms;

namespace JaldaLin.Companion.Launcher.WinClassic
{
    /// <summary>
    /// Entry point: sets up logging and services, parses the command line, runs the main form and
    /// maps the outcome to an ExitCode.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            // Configure startup hints.
#if NETCOREAPP
            System.Windows.Forms.Application.SetHighDpiMode(HighDpiMode.PerMonitorV2);
#endif
            // These Windows Forms settings must run before any window is created, so they stay
            // first in Main.
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

            // Create startup exit code.
            ExitCode exitCode = ExitCode.NoError;

            // Configure start context.
            var ioc = new AutofacApplicationComponentContainer();

            try
            {
                // Configure disk layout context.
                var diskLayoutConfiguration = LauncherDiskLayoutConfiguration.CreateAndRegister(ioc);

                // Configure logging.
                using var loggerFactory = LauncherLogger.CreateAndRegister(ioc, diskLayoutConfiguration);
                // The startup logger comes from the factory disposed at the end of this block, so
                // it only writes until the launcher exits.
                var startupLogger = loggerFactory.CreateLogger("main");
                using var _ = startupLogger as IDisposable;

                try
                {
                    // A separator line marks where each run starts in the shared rolling log file.
                    startupLogger.LogInformation("--------------------------------------------------------------------");
                    startupLogger.LogInformation($"Launcher v{typeof(Program).Assembly.GetName().Version} started with params: {string.Join(", ", args)}.");
                    startupLogger.LogInformation($"Current thread model is {Thread.CurrentThread.GetApartmentState()}.");

                    // Stays null until arguments parse; the registered factory reads it through
                    // GetProcessingScope, so it resolves to whatever scope was assigned at resolve
                    // time.
                    IUnitOfWorkScope processingScope = null;
                    IUnitOfWorkScope GetProcessingScope() => processingScope;
                    // Preset so any path that leaves without setting a code reports bad arguments,
                    // not success.
                    exitCode = ExitCode.InvalidStartArguments;

                    // Register launcher services.
                    RegisterLauncherServices(ioc, diskLayoutConfiguration, GetProcessingScope);

                    // AutoHelp is off, so a "--help" argument is not handled as a help request.
                    using var parser = new Parser(settings => settings.AutoHelp = false);
                    var optionsInfo = parser.ParseArguments(args, typeof(LauncherExecuteCommandLineOptions));
                    optionsInfo.WithParsed(
                            delegate (LauncherExecuteCommandLineOptions options)
                            {
                                // Configure processing context.
                                ioc.BindToInstance(options);
                                // The parsed options must be bound before Build, or the built
                                // scope cannot resolve them.
                                processingScope = ioc.Build();

                                // The form is disposed before the scope that created it; once Run
                                // returns, the form's ExitCode becomes the process result.
                                using (processingScope)
                                using (var launcherMainWindow = processingScope.Resolve<LauncherMainForm>())
                                {
                                    System.Windows.Forms.Application.Run(launcherMainWindow);
                                    exitCode = launcherMainWindow.ExitCode;
                                }
                            })
                    .WithNotParsed(errors =>
                        {
                            startupLogger.LogCritical("The launcher has started with invalid startup arguments.");
                            exitCode = ExitCode.InvalidStartArguments;
                            // Each parse error's tag is logged so the rejected input can be
                            // traced.
                            if (errors != null)
                                foreach (var error in errors)
                                    startupLogger.LogError(error.Tag.ToString());
                        });
                }
                catch (Exception ex)
                {
                    // An exception from parsing, building or the form is logged and becomes
                    // GenericError instead of crashing.
                    startupLogger.LogCritical(ex, "The launcher is exiting due to an unexpected error.");
                    exitCode = ExitCode.GenericError;
                }

                // Written before the factory is disposed, so it still reaches the log file.
                startupLogger.LogInformation($"The launcher has exited with code {exitCode}.");
                startupLogger.LogInformation("--------------------------------------------------------------------");
            }
            finally
            {
                // Exit context.
                ioc?.Dispose();
            }

            // Return code indicating that the startup completed successfully or with expected failure.
            return (int) exitCode;
        }

        /// <summary>
        /// Binds the shared services; must run before Build, and the scope factory returns null if
        /// resolved before a scope exists.
        /// </summary>
        private static void RegisterLauncherServices(IComponentContainer iocBuilder, IDiskLayoutConfiguration diskLayoutConfiguration, Func<IUnitOfWorkScope> processingScopeResolver)
        {
            Requires.NotNull(iocBuilder, nameof(iocBuilder));
            Requires.NotNull(diskLayoutConfiguration, nameof(diskLayoutConfiguration));
            Requires.NotNull(processingScopeResolver, nameof(processingScopeResolver));

            iocBuilder
                .BindToFactory(_ => processingScopeResolver(), ComponentBindingScope.PerUnitOfWork);
            iocBuilder
                .BindToInstance(diskLayoutConfiguration);
            iocBuilder
                .BindToImplementation<SynchronizationContextSwitcher, SynchronizationContextSwitcher>();
            iocBuilder
                .BindToImplementation<ICompanionCryptographyServiceConfiguration, LauncherCryptographyConfiguration>();

            // Common bindings go first, then platform bindings, then the main form.
            CommonCompanionBindings.Register(iocBuilder);
            CompanionNetStandardServiceBindings.RegisterServices(iocBuilder);
            CompanionWinClassicServiceBindings.RegisterServices(iocBuilder);

            iocBuilder
                .BindToImplementation<IGlobalMainWindowForm, LauncherMainForm, LauncherMainForm>();
        }
    }
}
