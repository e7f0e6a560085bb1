using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using JaldaLin.Application.Ioc;
using JaldaLin.Companion;
using JaldaLin.Companion.Application.WinClassic;
using JaldaLin.Companion.Application.WinClassic.CommandLine;
using JaldaLin.Companion.Application.WinClassic.Configuration;
using JaldaLin.Companion.Configuration;
using JaldaLin.IO;
using JaldaLin.Ioc;
using Microsoft.Extensions.Logging;
using Xunit;

namespace JaldaLin.Tests
{
    /// <summary>
    /// The main app's verbs. start, import and uninstall run the program itself (mono exe verb, HOME
    /// in a temporary folder); the verbs that end in an error box (a second start, import with nothing
    /// running) run through Program's verb functions on a container built as Program.Main builds it,
    /// so no box waits for a click. Needs a display (xvfb-run).
    /// </summary>
    [Collection("Main app")]
    public class MainAppTests : IDisposable
    {
        private static readonly Type Program = typeof(WinClassicApplicationBindings).Assembly.GetType("JaldaLin.Companion.Application.WinClassic.Program", true);
        private readonly string _root = Path.Combine(Path.GetTempPath(), "jl-mainapp-" + Guid.NewGuid().ToString("N"));
        private readonly List<Process> _programs = new List<Process>();
        private Process _instance;

        /// <summary>
        /// The program beside the tests (Assembly.Location may be xunit's shadow copy).
        /// </summary>
        internal static string MainAppPath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JaldaLin.Companion.Application.WinClassic.exe");

        /// <summary>
        /// Where Mono keeps HKCU\Software\Classes\JaldaLin.Companion.OfflineConfiguration\shell\open\command.
        /// </summary>
        private string AssociationCommandValues => Path.Combine(_root, "home", ".mono", "registry", "CurrentUser", "software", "classes", "jaldalin.companion.offlineconfiguration", "shell", "open", "command", "values.xml");

        private string InstanceLog => Path.Combine(_root, "home", ".local", "share", "NorthwindLabs", "JaldaLinCompanion", "Logs", "Main", "log.txt");

        public void Dispose()
        {
            foreach (var program in _programs)
            {
                if (!program.HasExited)
                    program.Kill();
                program.WaitForExit();
                program.Dispose();
            }

            FileSystemUtilities.DeleteFolder(_root);
        }

        [Fact]
        public void StartKeepsRunningAndASecondStartIsRefused()
        {
            StartInstance();
            Assert.False(_instance.HasExited);
            Assert.Equal(ExitCode.AnotherInstanceAlreadyRunning, RunVerb("ProcessRegularLaunch", new CommandLineLauncherStartOptions()));
        }

        [Fact]
        public void TheFileAssociationsImportCommandHandsTheFileToTheInstanceWhichRefusesItsForeignSignature()
        {
            var filePath = Path.Combine(_root, "foreign.dfc");
            Directory.CreateDirectory(_root);
            using (var archive = new ZipArchive(File.Create(filePath), ZipArchiveMode.Create))
            {
                WriteEntry(archive, "settings.cfg", "{\"ClientId\":\"foreign\",\"HomePageUrl\":\"http://127.0.0.1:9/\"}");
                WriteEntry(archive, "settings.sgn", Convert.ToBase64String(new byte[256]));
            }

            StartInstance();
            // The command start registered for the file type: "<exe>" import "%1".
            var command = XDocument.Load(AssociationCommandValues).Root.Element("value").Value;
            var import = RunProgram(command.Substring(command.IndexOf("\" ", StringComparison.Ordinal) + 2).Replace("%1", filePath));
            Assert.True(import.WaitForExit(30000));
            Assert.Equal(ExitCode.NoError, (ExitCode)import.ExitCode);

            Assert.Contains("JaldaLinCompanionSignature", WaitForLogLine(InstanceLog, $"Failed to import configuration file '{filePath}'", 5));
        }

        [Fact]
        public void ImportWithNoInstanceRunningCannotLocateIt()
        {
            Assert.Equal(ExitCode.MainInstanceCouldNotBeLocated, RunVerb("ProcessConfigFileImportCommand", new CommandLineImportConfigurationFileOptions { ConfigurationFilePath = "/nonexistent.dfc" }));
        }

        [Fact]
        public void UninstallRemovesTheImportAssociationThatStartRegisteredAndExitsWithTheFormsCode()
        {
            StartInstance();
            _instance.Kill();
            _instance.WaitForExit();
            Assert.Contains("import", File.ReadAllText(AssociationCommandValues));

            var uninstall = RunProgram("uninstall");
            Assert.True(uninstall.WaitForExit(30000));
            Assert.DoesNotContain("import", File.ReadAllText(AssociationCommandValues));
            WaitForLogLine(InstanceLog, $"The instance has exited with code {(ExitCode)uninstall.ExitCode}", 5);
        }

        [Fact]
        public void EdgeHtmlIsTheBrowserControlChosenHereAsWebView2ReportsNoRuntime()
        {
            var previousContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            try
            {
                using (var ioc = new AutofacApplicationComponentContainer())
                using (var scope = BuildAsProgramDoes(ioc, _root, out _))
                using (var clientScope = scope.CreateUnitOfWork())
                {
                    var browserControlType = Program.Assembly.GetType("JaldaLin.Companion.Application.WinClassic.Components.ClientBrowserControl", true);
                    Assert.Equal("ClientBrowserControlEdge", clientScope.Resolve(browserControlType).GetType().Name);
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previousContext);
            }

            WaitForLogLine(Path.Combine(_root, "Logs", "Main", "log.txt"), "Edge Evergreen browser is not supported.", 1);
        }

        /// <summary>
        /// Program.Main's steps after parsing the verb: host services, the binding classes, the
        /// options, Build, then the verb function with its resolver and logger.
        /// </summary>
        private ExitCode RunVerb<TOptions>(string verbFunction, TOptions options) where TOptions : class
        {
            // On a task, so that a start that wrongly goes on into its message loop fails the test.
            var verb = Task.Run(() =>
            {
                using (var ioc = new AutofacApplicationComponentContainer())
                {
                    ioc.BindToInstance(options);
                    using (var scope = BuildAsProgramDoes(ioc, _root, out var logger))
                        return (ExitCode)Program.GetMethod(verbFunction, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { scope, logger });
                }
            });
            Assert.True(verb.Wait(TimeSpan.FromSeconds(60)), $"{verbFunction} did not return.");
            return verb.Result;
        }

        internal static IUnitOfWorkScope BuildAsProgramDoes(AutofacApplicationComponentContainer ioc, string root, out ILogger logger)
        {
            IUnitOfWorkScope scope = null;
            var diskLayout = new TestDiskLayout(root);
            logger = MainAppLogger.CreateAndRegister(ioc, diskLayout).CreateLogger("main");
            Program.GetMethod("RegisterHostServices", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { ioc, diskLayout, (Func<IUnitOfWorkScope>)(() => scope) });
            CommonCompanionBindings.Register(ioc);
            CompanionNetStandardServiceBindings.RegisterServices(ioc);
            CompanionWinClassicServiceBindings.RegisterServices(ioc);
            WinClassicApplicationBindings.RegisterServices(ioc, logger, true);
            return scope = ioc.Build();
        }

        /// <summary>
        /// mono JaldaLin.Companion.Application.WinClassic.exe start, until its window has loaded the clients.
        /// </summary>
        private void StartInstance()
        {
            _instance = RunProgram("start");
            WaitForLogLine(InstanceLog, "registered clients were loaded.", 30);
        }

        private Process RunProgram(string arguments)
        {
            var startInfo = new ProcessStartInfo("mono", $"\"{MainAppPath}\" {arguments}") { UseShellExecute = false };
            startInfo.EnvironmentVariables["HOME"] = Path.Combine(_root, "home");
            Directory.CreateDirectory(startInfo.EnvironmentVariables["HOME"]);
            var program = Process.Start(startInfo);
            _programs.Add(program);
            return program;
        }

        private static string WaitForLogLine(string logPath, string text, int seconds)
        {
            for (var deadline = DateTime.UtcNow.AddSeconds(seconds); ; Thread.Sleep(200))
            {
                if (File.Exists(logPath))
                {
                    using (var reader = new StreamReader(new FileStream(logPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    {
                        var log = reader.ReadToEnd();
                        var index = log.IndexOf(text, StringComparison.Ordinal);
                        if (index >= 0)
                            return log.Substring(index);
                    }
                }

                Assert.True(DateTime.UtcNow < deadline, $"'{text}' not in {logPath} after {seconds} s.");
            }
        }

        private static void WriteEntry(ZipArchive archive, string name, string text)
        {
            using (var stream = archive.CreateEntry(name).Open())
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        private sealed class TestDiskLayout : CommonWinClassicDiskLayoutConfiguration, IDiskLayoutConfiguration
        {
            private readonly string _root;
            public TestDiskLayout(string root) => _root = root;
            protected override string ApplicationRootFolder => _root;
            protected override string LogFolderName => "Main";
        }
    }
}
