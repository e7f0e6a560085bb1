using CommandLine;
using JaldaLin.Application.Ioc;
using JaldaLin.Companion.Application.WinClassic.CommandLine;
using JaldaLin.Companion.Application.WinClassic.Components;
using JaldaLin.Companion.Application.WinClassic.Configuration;
using JaldaLin.Companion.Configuration;
using JaldaLin.Companion.Exceptions.InterProcessCommunication;
using JaldaLin.Companion.MessageHandling;
using JaldaLin.Companion.Services;
using JaldaLin.Ioc;
using JaldaLin.Multithreading;
using JaldaLin.Services.Contracts.Companion.Configuration.Requests;
using JaldaLin.Validations;
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace JaldaLin.Companion.Application.WinClassic
{
    /// <summary>
    /// Entry point for the three command-line modes: open the main window, forward a configuration
    /// file to the running instance, or uninstall. The process exit code is the ExitCode chosen by
    /// whichever mode ran.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Set to true at startup so any failing exit shows a message box; only the uninstall path
        /// turns it off, because that path reports through its own form.
        /// </summary>
        private static bool _displayErrorOnExit;

        /// <summary>
        /// Set by the start verb when its window closed on a page's exit request that asked for a
        /// restart.
        /// </summary>
        private static bool _restartOnExit;

        /// <summary>
        /// WinForms and the browser controls need a single-threaded apartment; the startup log
        /// records the apartment state to confirm this.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            Requires.NotNull(args, nameof(args));
            ExitCode exitCode;

            _displayErrorOnExit = true;

#if NETCOREAPP
            System.Windows.Forms.Application.SetHighDpiMode(HighDpiMode.PerMonitorV2);
#endif
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

            using (var iocBuilder = new AutofacApplicationComponentContainer())
            {
                var diskLayoutConfiguration = MainAppDiskLayoutConfiguration.CreateAndRegister(iocBuilder);

                using (var loggerFactory = MainAppLogger.CreateAndRegister(iocBuilder, diskLayoutConfiguration))
                {
                    var startupLogger = loggerFactory.CreateLogger("main");

                    using (startupLogger as IDisposable)
                    {
                        startupLogger.LogInformation("--------------------------------------------------------------------");
                        startupLogger.LogInformation($"Main app v{typeof(Program).Assembly.GetName().Version} started with params: {string.Join(", ", args)}.");
                        startupLogger.LogInformation($"Current thread model is {Thread.CurrentThread.GetApartmentState()}.");

                        try
                        {
                            // Stays null until a verb is parsed and the container is built. The
                            // factory bound in RegisterHostServices reads it lazily through the
                            // closure, so resolving the scope before Build would yield null.
                            IUnitOfWorkScope processingScope = null;

                            // Host services are bound before the shared bindings, so any binding
                            // those make for the same contract comes later in registration order.
                            RegisterHostServices(iocBuilder, diskLayoutConfiguration, () => processingScope);

                            CommonCompanionBindings.Register(iocBuilder);
                            CompanionNetStandardServiceBindings.RegisterServices(iocBuilder);
                            CompanionWinClassicServiceBindings.RegisterServices(iocBuilder);
                            WinClassicApplicationBindings.RegisterServices(iocBuilder, startupLogger, true);

                            // AutoHelp is turned off, so help text is never generated; a help
                            // request is treated like any other parse error.
                            using (var cmdParser = new Parser(options => { options.AutoHelp = false; }))
                            {
                                var result = cmdParser.ParseArguments<CommandLineImportConfigurationFileOptions, CommandLineLauncherStartOptions, CommandLineUninstallOptions>(args);

                                // This is the default in case no handler runs, so the result is
                                // never left unassigned.
                                exitCode = ExitCode.InvalidCommandLineArguments;

                                result.WithNotParsed<object>(errors =>
                                {
                                    foreach (var error in errors)
                                        startupLogger.LogError(error.Tag.ToString());

                                    startupLogger.LogCritical("Invalid command line parameters were passed. The application is exiting.");
                                    exitCode = ExitCode.InvalidCommandLineArguments;
                                })
                                .WithParsed<CommandLineImportConfigurationFileOptions>(options =>
                                {
                                    // Each verb binds its parsed options before Build, because the
                                    // container is built once and the handlers resolve the options
                                    // from it. Only one WithParsed branch matches, so Build runs
                                    // at most once.
                                    iocBuilder.BindToInstance(options);
                                    processingScope = iocBuilder.Build();

                                    using (processingScope)
                                        exitCode = ProcessConfigFileImportCommand(processingScope, startupLogger);
                                })
                                .WithParsed<CommandLineUninstallOptions>(options =>
                                {
                                    iocBuilder.BindToInstance(options);
                                    processingScope = iocBuilder.Build();

                                    using (processingScope)
                                        exitCode = ProcessUninstall(processingScope, startupLogger);
                                })
                                .WithParsed<CommandLineLauncherStartOptions>(options =>
                                {
                                    iocBuilder.BindToInstance(options);
                                    processingScope = iocBuilder.Build();

                                    using (processingScope)
                                        exitCode = ProcessRegularLaunch(processingScope, startupLogger);

                                    // Only once the scope has released the IPC server and the
                                    // instance lock, so the new instance is not refused as a
                                    // second one. It starts as the file association starts it.
                                    if (_restartOnExit)
                                    {
                                        startupLogger.LogInformation("The application is starting again.");
                                        Process.Start(diskLayoutConfiguration.MainApplicationCurrentVersionFilePath, "start");
                                    }
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            startupLogger.LogCritical(ex, "An error has occurred. The application is exiting.");
                            exitCode = ExitCode.GenericError;
                        }

                        // This also runs for NoError, but DisplayErrorMessageBox shows nothing in
                        // that case.
                        if (_displayErrorOnExit)
                            DisplayErrorMessageBox(exitCode);

                        startupLogger.LogInformation($"The instance has exited with code {exitCode}");
                        startupLogger.LogInformation("--------------------------------------------------------------------");
                    }
                }
            }
            return (int)exitCode;
        }

        /// <summary>
        /// Binds the services that depend on this host. The scope binding uses a resolver delegate
        /// because the scope itself does not exist until after Build.
        /// </summary>
        private static void RegisterHostServices(IComponentContainer iocBuilder, IDiskLayoutConfiguration diskLayoutConfiguration, Func<IUnitOfWorkScope> processingScopeResolver)
        {
            iocBuilder.BindToFactory(resolver => processingScopeResolver(), ComponentBindingScope.OwnerScope);

            iocBuilder.BindToInstance(diskLayoutConfiguration);

            iocBuilder.BindToImplementation<SynchronizationContextSwitcher, SynchronizationContextSwitcher>(ComponentBindingScope.Application);
            iocBuilder.BindToImplementation<ICompanionCryptographyServiceConfiguration, MainAppCryptographyConfiguration>(ComponentBindingScope.Application);
            iocBuilder.BindToImplementation<IDebugConfiguration, MainAppDebuggingConfiguration>(ComponentBindingScope.Application);
            iocBuilder.BindToImplementation<IInterProcessConfiguration, MainAppInterProcessConfiguration>(ComponentBindingScope.Application);
        }

        static void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
        }

        private static ExitCode ProcessRegularLaunch(IComponentResolver ioc, ILogger logger)
        {
            logger.LogDebug("Setting up the app for regular launch initialization.");

            var commandLineOptions = ioc.Resolve<CommandLineLauncherStartOptions>();
            // The IPC server is started before the form is created. A second launch therefore
            // fails here and never opens a window.
            var ipcServer = ioc.Resolve<IGlobalInterProcessMessageServer>();

            try
            {
                // Asks the IPC server to start handling incoming messages with 10000 as the
                // argument. An already-started server raises the exception caught below, which
                // maps to AnotherInstanceAlreadyRunning.
                ipcServer.StartHandlingIncomingMessages(10000);
            }
            catch (JaldaLinCompanionIpcServerAlreadyStartedException ex)
            {
                logger.LogCritical(ex, "Another instance is already running. The application is exiting.");
                return ExitCode.AnotherInstanceAlreadyRunning;
            }

            var mainForm = ioc.Resolve<GlobalMainForm>();
            // Client loading starts once the form loads, so it runs on the UI thread inside the
            // message loop. The task is not awaited.
            mainForm.Load += (sender, ev) => { mainForm.LoadClientsAsync(); };

            System.Windows.Forms.Application.Run(mainForm);

            _restartOnExit = mainForm.RestartRequested;
            // The form decides the exit code when the message loop ends.
            return mainForm.ExitCode;
        }

        private static ExitCode ProcessConfigFileImportCommand(IComponentResolver ioc, ILogger logger)
        {
            logger.LogDebug("Setting up the app for shell launch initialization.");

            var messageClient = ioc.Resolve<IGlobalInterProcessMessageClient>();
            var commandLineOptions = ioc.Resolve<CommandLineImportConfigurationFileOptions>();
            var message = new ConfigurationRegisterClientRequestMessage() { ClientConfigurationFilePath = commandLineOptions.ConfigurationFilePath }.CreateContext();

            try
            {
                // This blocks on the async send, because Main is synchronous and runs on an STA
                // thread. Only a missing server is mapped to its own code; other failures reach
                // the generic handler in Main.
                messageClient.SendMessageAsync(message).GetAwaiter().GetResult();
            }
            catch (JaldaLinCompanionIpcServerDoesNotExistException ex)
            {
                logger.LogCritical(ex, "The main application is not running. The current instance is exiting.");
                return ExitCode.MainInstanceCouldNotBeLocated;
            }

            return ExitCode.NoError;
        }

        private static ExitCode ProcessUninstall(IComponentResolver ioc, ILogger logger)
        {
            logger.LogDebug("Starting the uninstall procedure.");

            // Turned off so a non-zero uninstall result shows no generic error box after the form
            // closes.
            _displayErrorOnExit = false;

            var commandLineOptions = ioc.Resolve<CommandLineUninstallOptions>();
            var mainForm = ioc.Resolve<GlobalMainForm>();

            mainForm.Load += (sender, ev) => { mainForm.Uninstall(); };

            System.Windows.Forms.Application.Run(mainForm);

            return mainForm.ExitCode;
        }

        private static void DisplayErrorMessageBox(ExitCode exitCode)
        {
            // NoError maps to null so no box appears; any code not listed falls through to the
            // generic support message.
            var message = exitCode switch
            {
                ExitCode.NoError => null,
                ExitCode.ElevatedContextDetected => "The application doesn't support elevated contexts.",
                ExitCode.InvalidCommandLineArguments => "The application must be launched from the registered application shortcut.",
                ExitCode.AnotherInstanceAlreadyRunning => "Another instance is already running.",
                ExitCode.MainInstanceCouldNotBeLocated => $"The JaldaLin Companion application is not running.",
                _ => "An unexpected error was encountered. Please contact JaldaLin Support for assistance.",
            };

            if (message != null)
                MessageBox.Show(message, "JaldaLin Companion", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
