using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JaldaLin.Application.Ioc;
using JaldaLin.Companion.Application.WinClassic.Components;
using JaldaLin.Companion.Configuration;
using JaldaLin.Companion.Contexts;
using JaldaLin.Companion.MessageHandling;
using JaldaLin.Companion.MessageHandling.EventArgs;
using JaldaLin.Companion.Services;
using JaldaLin.IO;
using JaldaLin.Ioc;
using JaldaLin.Multithreading;
using JaldaLin.Services.Contracts.Companion.Configuration.Data;
using JaldaLin.Services.Contracts.Companion.FileSystem.Contexts;
using JaldaLin.Services.Contracts.Companion.FileSystem.Data;
using JaldaLin.Services.Contracts.Companion.FileSystem.Notifications;
using JaldaLin.Services.Contracts.Companion.FileSystem.Requests;
using JaldaLin.Services.Contracts.Companion.FileWatchers.Contexts;
using JaldaLin.Services.Contracts.Companion.FileWatchers.Data;
using JaldaLin.Services.Contracts.Companion.FileWatchers.Notifications;
using JaldaLin.Services.Contracts.Companion.FileWatchers.Requests;
using JaldaLin.Services.Contracts.Companion.General.Contexts;
using JaldaLin.Services.Contracts.Companion.General.Notifications;
using JaldaLin.Services.Contracts.Companion.General.Requests;
using JaldaLin.Services.Contracts.Companion.HostHandshake.Notifications;
using JaldaLin.Services.Contracts.Companion.HostHandshake.Requests;
using JaldaLin.Services.Contracts.Companion.HostUiService.Notifications;
using JaldaLin.Services.Contracts.Companion.HostUiService.Requests;
using JaldaLin.Services.Contracts.Companion.Logging.Data;
using JaldaLin.Services.Contracts.Companion.Logging.Notifications;
using JaldaLin.Services.Contracts.Companion.Logging.Requests;
using JaldaLin.Services.Contracts.Companion.ToastNotifications.Contexts;
using JaldaLin.Services.Contracts.Companion.ToastNotifications.Data;
using JaldaLin.Services.Contracts.Companion.ToastNotifications.Notifications;
using JaldaLin.Services.Contracts.Companion.ToastNotifications.Requests;
using JaldaLin.Services.Contracts.Companion.WebCalls.Contexts;
using JaldaLin.Services.Contracts.Companion.WebCalls.Data;
using JaldaLin.Services.Contracts.Companion.WebCalls.Notifications;
using JaldaLin.Services.Contracts.Companion.WebCalls.Requests;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Xunit;

namespace JaldaLin.Tests
{
    /// <summary>
    /// A page's requests, one family at a time, through GlobalMessageDispatcher with a ClientIdMessageContext
    /// as ClientBrowserForm sends them (configuration, host environment and the error answers are in
    /// CompanionTests; host UI and toasts, served by the main app's windows, in MainAppPageRequestTests).
    /// </summary>
    public class PageRequestTests
    {
        private static FileSystemLockTokenIdentityMessageContext Lock(string id) => new FileSystemLockTokenIdentityMessageContext { FileLockTokenId = id };

        private static async Task<PageInbox> RegisterClientAsync(CompanionHost host)
        {
            var dispatcher = host.Resolve<IGlobalMessageDispatcher>();
            await dispatcher.RegisterClientAsync("client1");
            var page = new PageInbox(dispatcher, host.Published.Messages);
            await page.SendAsync<FileSystemServiceConfiguredNotificationMessage>(new FileSystemConfigureServiceRequestMessage { ServiceConfiguration = new FileSystemServiceConfiguration { FileLockTimeoutSeconds = 10 } });
            return page;
        }

        private static async Task CreateFileAsync(PageInbox page, string path, string lockId, string contents = null)
        {
            await page.SendAsync<FileSystemFileCreatedNotificationMessage>(new FileSystemCreateFileRequestMessage { FileLockConfiguration = new FileSystemFileLockConfiguration() },
                new FileSystemPathMessageContext { Path = path }, Lock(lockId));
            if (contents != null)
                await page.SendAsync<FileSystemFileContentsWrittenNotificationMessage>(new FileSystemWriteFileContentsRequestMessage { Position = 0, Base64EncodedContents = Convert.ToBase64String(Encoding.UTF8.GetBytes(contents)) }, Lock(lockId));
        }

        private static async Task<string> ReadFileAsync(PageInbox page, string lockId)
        {
            var read = await page.SendAsync<FileSystemFileContentsReadNotificationMessage>(new FileSystemReadFileContentsRequestMessage { Position = 0 }, Lock(lockId));
            return Encoding.UTF8.GetString(Convert.FromBase64String(read.Base64EncodedContents));
        }

        [Fact]
        public async Task TheHandshakeNamesTheClientThePageBelongsTo()
        {
            using (var host = new CompanionHost())
            {
                var page = await RegisterClientAsync(host);
                Assert.Equal("client1", (await page.SendAsync<HandshakeNotificationMessage>(new HandshakeRequestMessage())).ClientId);
            }
        }

        [Fact]
        public async Task TheFileSystemWritesReadsAndListsAFile()
        {
            using (var host = new CompanionHost())
            {
                var page = await RegisterClientAsync(host);
                var folder = Path.Combine(host.Root, "files");
                await CreateFileAsync(page, Path.Combine(folder, "a.txt"), "a", "written by the page");

                Assert.Equal("written by the page", await ReadFileAsync(page, "a"));
                var listed = await page.SendAsync<FileSystemFolderContentsListedNotificationMessage>(new FileSystemListFolderContentsRequestMessage(),
                    new FileSystemPathMessageContext { Path = folder }, new FileSystemFolderContentsMessageContext { CorrelationId = "list1" });
                Assert.Equal(1, listed.FileCount);
                Assert.Equal(Path.Combine(folder, "a.txt"), page.Next<FileSystemFolderContentsListedEntryDiscoveredNotificationMessage>().Path);
            }
        }

        [Fact]
        public async Task AFolderCompressedFromItsPathWithATrailingSeparatorAndAnArchiveWithAFolderEntryUncompress()
        {
            using (var host = new CompanionHost())
            {
                var page = await RegisterClientAsync(host);
                Directory.CreateDirectory(Path.Combine(host.Root, "src", "sub"));
                File.WriteAllText(Path.Combine(host.Root, "src", "sub", "b.txt"), "beta");
                await CreateFileAsync(page, Path.Combine(host.Root, "src.zip"), "src");
                await page.SendAsync<FileSystemFolderCompressedNotificationMessage>(new FileSystemCompressFolderRequestMessage { DestinationFileLockId = "src" },
                    new FileSystemPathMessageContext { Path = Path.Combine(host.Root, "src") + Path.DirectorySeparatorChar });

                // As archivers write them, with an entry for the folder.
                var archiveBytes = new MemoryStream();
                using (var archive = new ZipArchive(archiveBytes, ZipArchiveMode.Create, true))
                {
                    archive.CreateEntry("docs/");
                    using (var writer = new StreamWriter(archive.CreateEntry("docs/c.txt").Open()))
                        writer.Write("gamma");
                }
                await CreateFileAsync(page, Path.Combine(host.Root, "docs.zip"), "docs");
                await page.SendAsync<FileSystemFileContentsWrittenNotificationMessage>(new FileSystemWriteFileContentsRequestMessage { Position = 0, Base64EncodedContents = Convert.ToBase64String(archiveBytes.ToArray()) }, Lock("docs"));

                foreach (var lockId in new[] { "src", "docs" })
                    await page.SendAsync<FileSystemFileUncompressedNotificationMessage>(new FileSystemUncompressFileRequestMessage { DestinationFolderPath = Path.Combine(host.Root, "dst") }, Lock(lockId));
                Assert.Equal("beta", File.ReadAllText(Path.Combine(host.Root, "dst", "sub", "b.txt")));
                Assert.Equal("gamma", File.ReadAllText(Path.Combine(host.Root, "dst", "docs", "c.txt")));
            }
        }

        [Fact]
        public async Task AFileWatcherReportsTheFilesInItsFolderUntilStopped()
        {
            using (var host = new CompanionHost())
            {
                var page = await RegisterClientAsync(host);
                var folder = Path.Combine(host.Root, "watched");
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, "arrived.txt"), "x");
                var watcher = new FileWatcherIdentityMessageContext { FileWatcherId = "w1" };

                var set = await page.SendAsync<FileWatcherSetNotificationMessage>(new FileWatcherSetRequestMessage { FileWatcherConfiguration = new FileWatcherConfiguration { MonitoredPath = folder } }, watcher);
                Assert.Equal(folder, set.FileWatcherConfiguration.MonitoredPath);
                await page.SendAsync<FileWatcherStartedNotificationMessage>(new FileWatcherStartRequestMessage(), watcher);
                Assert.Equal(Path.Combine(folder, "arrived.txt"), page.Next<FileWatcherFileAvailableNotificationMessage>().FilePath);
                // Once reported, a file is not reported again when the next one arrives (if the file
                // system event is missed, the monitor finds it in its 60 s check and 4 s settling).
                File.WriteAllText(Path.Combine(folder, "next.txt"), "x");
                Assert.Equal(Path.Combine(folder, "next.txt"), page.Next<FileWatcherFileAvailableNotificationMessage>(timeoutSeconds: 90).FilePath);
                await page.SendAsync<FileWatcherStoppedNotificationMessage>(new FileWatcherStopRequestMessage(), watcher);
            }
        }

        [Fact]
        public async Task ALogEntryFromThePageReachesTheHostsLog()
        {
            var log = new RecordingLogger();
            using (var host = new CompanionHost(container => container.BindToInstance<ILoggerFactory>(new LoggerFactory(new[] { log }))))
            {
                var page = await RegisterClientAsync(host);
                await page.SendAsync<LoggingLogEntryPersistedNotificationMessage>(new LoggingPersistLogEntryRequestMessage { EntryType = LoggingEntryType.Warning, Message = "Logged by the page" });
                Assert.Contains("Warning: Logged by the page", log.Lines);
            }
        }

        [Fact]
        public async Task AWebCallUploadsAFileToTheServerAndAnotherDownloadsItBack()
        {
            using (var server = new ServerStandIn())
            using (var host = new CompanionHost())
            {
                var page = await RegisterClientAsync(host);
                await page.SendAsync<WebCallServiceConfiguredNotificationMessage>(new WebCallConfigureServiceRequestMessage
                {
                    ServiceConfiguration = new WebCallServiceConfiguration { WebApiBaseUrl = server.Url, WebApiVersion = 1, UserAgentApplicationName = "PageRequestTests", UserAgentApplicationVersion = "1.0" }
                });
                var fileUrl = server.Url + "files/run1/upload.txt";

                await CreateFileAsync(page, Path.Combine(host.Root, "upload.txt"), "up", "uploaded by the page");
                await RunWebCallAsync(page, "upload", WebCallType.FileUpload, fileUrl, "up");
                Assert.Equal("uploaded by the page", File.ReadAllText(Path.Combine(server.Storage, "run1", "upload.txt")));
                var resolved = await page.SendAsync<WebCallResolvedNotificationMessage>(new WebCallResolveRequestMessage(), new WebCallIdentityMessageContext { WebCallId = "upload" });
                Assert.Equal(fileUrl, resolved.CallConfiguration.CallUri);

                await CreateFileAsync(page, Path.Combine(host.Root, "download.txt"), "down");
                await RunWebCallAsync(page, "download", WebCallType.FileDownload, fileUrl, "down");
                Assert.Equal("uploaded by the page", await ReadFileAsync(page, "down"));
            }
        }

        /// <summary>Starts the web call and waits for its end (an error notification for it fails the test).</summary>
        private static async Task RunWebCallAsync(PageInbox page, string webCallId, WebCallType callType, string url, string lockId)
        {
            var call = new WebCallIdentityMessageContext { WebCallId = webCallId };
            await page.SendAsync<WebCallStartedNotificationMessage>(new WebCallStartRequestMessage
            {
                CallConfiguration = new WebCallConfiguration { CallType = callType, CallUri = url, RequestTimeoutSeconds = 30, FileLockTokenId = lockId }
            }, call);
            page.Next<WebCallEndedNotificationMessage>(message => message.HasContext<WebCallIdentityMessageContext>() && message.GetContext<WebCallIdentityMessageContext>().WebCallId == webCallId);
        }

        private sealed class RecordingLogger : ILoggerProvider, ILogger
        {
            public readonly ConcurrentQueue<string> Lines = new ConcurrentQueue<string>();
            public ILogger CreateLogger(string categoryName) => this;
            public IDisposable BeginScope<TState>(TState state) => null;
            public bool IsEnabled(LogLevel logLevel) => true;
            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter) => Lines.Enqueue($"{logLevel}: {formatter(state, exception)}");
            public void Dispose() { }
        }
    }

    /// <summary>
    /// The families the main app's own windows serve (ClientBrowserForm for host UI, GlobalMainForm's tray
    /// icon for toasts), on its own container and UI thread, and the whole path from the main app process
    /// to a page of the server stand-in. One collection with MainAppTests: one main app instance per user.
    /// Needs a display (xvfb-run).
    /// </summary>
    [Collection("Main app")]
    public class MainAppPageRequestTests : IDisposable
    {
        /// <summary>The README's seeding step: one client in settings.cfg, its StartupUri as GlobalConfigurationService writes it.</summary>
        private const string SeedSettings =
            "var uri = \"{uri}\"; var file = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + \"/NorthwindLabs/JaldaLinCompanion/Data/settings.cfg\"; System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file)); " +
            "var protectedUri = System.Security.Cryptography.ProtectedData.Protect(System.Text.Encoding.UTF8.GetBytes(uri), System.Text.Encoding.ASCII.GetBytes(\"JaldaLin\"), System.Security.Cryptography.DataProtectionScope.CurrentUser); " +
            "System.IO.File.WriteAllText(file, \"{\\\"RegisteredClients\\\":[{\\\"ClientId\\\":\\\"client1\\\",\\\"StartupUri\\\":\\\"\" + System.Convert.ToBase64String(protectedUri) + \"\\\"}]}\");";

        private readonly string _root = Path.Combine(Path.GetTempPath(), "jl-pages-" + Guid.NewGuid().ToString("N"));

        public void Dispose() => FileSystemUtilities.DeleteFolder(_root);

        [Fact]
        public async Task TheClientsFormAnswersHostUiRequestsAndTheTrayIconShowsItsToasts()
        {
            using (var server = new ServerStandIn())
            using (var app = new MainAppOnUiThread(_root, server.Url + "index.html"))
            {
                var page = await app.Page;
                var window = await page.SendAsync<HostUiWindowPropertiesChangedNotificationMessage>(new HostUiSetWindowPropertiesRequestMessage { SizeWidth = 640, SizeHeight = 480 });
                Assert.Equal(640, window.SizeWidth);

                var toast = new ToastNotificationIdentityMessageContext { ToastNotificationId = "toast1" };
                await page.SendAsync<ToastNotificationCreatedNotificationMessage>(new ToastNotificationCreateRequestMessage
                {
                    ToastNotificationConfiguration = new ToastNotificationConfiguration { TimeToLiveSeconds = 1, Title = "JaldaLin", Message = "Sent by the page", MessageType = ToastNotificationMessageType.Informational }
                }, toast);
                Assert.Equal(new[] { "toast1" }, (await page.SendAsync<ToastNotificationListedNotificationMessage>(new ToastNotificationListRequestMessage())).ToastNotificationIds);
                page.Next<ToastNotificationShownNotificationMessage>(message => message.GetContext<ToastNotificationIdentityMessageContext>().ToastNotificationId == "toast1");
            }
        }

        [Fact]
        public void TheMainAppLoadsItsClientsPageWhichLogsTheHandshakeReply()
        {
            RunMainAppWithClientPage("index.html", (mainApp, replies) =>
            {
                Assert.True(replies.TryTake(out var reply, TimeSpan.FromSeconds(60)), "The page logged no host message.");
                Assert.StartsWith("host message HandshakeNotificationMessage: {\"message\":{\"$type\":\"HandshakeNotificationMessage\",\"clientId\":\"client1\"", reply);
            });
        }

        [Fact]
        public void AnExitRequestWithRestartStartsTheMainAppAgainWhichLoadsTheClientsPageAgain()
        {
            // restart.html asks for the restart on its first load and sends the handshake on its second.
            RunMainAppWithClientPage("restart.html", (mainApp, replies) =>
            {
                Assert.True(mainApp.WaitForExit(60000), "The main app did not exit.");
                Assert.Equal(0, mainApp.ExitCode);
                // The restarted main app writes to the same standard output.
                string reply;
                do
                    Assert.True(replies.TryTake(out reply, TimeSpan.FromSeconds(60)), "The restarted main app's page logged no handshake reply.");
                while (!reply.StartsWith("host message HandshakeNotificationMessage: ", StringComparison.Ordinal));
            });
        }

        /// <summary>
        /// The README's steps: the server stand-in, the client seeded with one of its pages, then the main app's start
        /// verb with HOME in a temporary folder. The check gets the main app and the host messages the page logged.
        /// Afterwards every process with that HOME (a restarted main app too) is killed.
        /// </summary>
        private void RunMainAppWithClientPage(string page, Action<Process, BlockingCollection<string>> check)
        {
            var home = Path.Combine(_root, "home");
            Directory.CreateDirectory(home);
            using (var server = new ServerStandIn())
            {
                var seed = StartChild("csharp", "-r:System.Security", home, redirectInput: true);
                seed.StandardInput.WriteLine(SeedSettings.Replace("{uri}", server.Url + page));
                seed.StandardInput.Close();
                Assert.True(seed.WaitForExit(60000), "csharp did not exit.");
                Assert.True(File.Exists(Path.Combine(home, ".local", "share", "NorthwindLabs", "JaldaLinCompanion", "Data", "settings.cfg")), "csharp did not write settings.cfg.");

                var replies = new BlockingCollection<string>();
                var mainApp = StartChild("mono", $"\"{MainAppTests.MainAppPath}\" start", home);
                try
                {
                    mainApp.OutputDataReceived += (sender, line) => { if (line.Data?.StartsWith("host message ") == true) replies.Add(line.Data); };
                    mainApp.BeginOutputReadLine();
                    check(mainApp, replies);
                }
                finally
                {
                    foreach (var process in Process.GetProcesses().Where(process => HasHome(process, home)))
                    {
                        process.Kill();
                        process.WaitForExit(10000);
                    }
                }
            }
        }

        private static bool HasHome(Process process, string home)
        {
            try
            {
                return File.ReadAllText($"/proc/{process.Id}/environ").Split('\0').Contains("HOME=" + home);
            }
            catch (Exception)
            {
                return false; // exited, or another user's
            }
        }

        private static Process StartChild(string program, string arguments, string home, bool redirectInput = false)
        {
            var startInfo = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardInput = redirectInput };
            startInfo.EnvironmentVariables["HOME"] = home;
            return Process.Start(startInfo);
        }

        /// <summary>
        /// The main app's container (built as Program.Main builds it, over a temporary disk layout) with one
        /// client seeded in its settings, its main form running on a UI thread of its own. The start verb's
        /// LoadClientsAsync also registers the .dfc file type in the user's registry, so only the
        /// configuration service's LoadClientsAsync runs here. The PageInbox takes what the dispatcher has
        /// published to the client's page (MessagePublished).
        /// </summary>
        private sealed class MainAppOnUiThread : IDisposable
        {
            private readonly TaskCompletionSource<PageInbox> _page = new TaskCompletionSource<PageInbox>();
            private readonly BlockingCollection<IReadOnlyMessageContext> _published = new BlockingCollection<IReadOnlyMessageContext>();
            private readonly Thread _uiThread;
            private GlobalMainForm _form;

            public MainAppOnUiThread(string root, string startupUri)
            {
                _uiThread = new Thread(() => Run(root, startupUri)) { IsBackground = true };
                _uiThread.SetApartmentState(ApartmentState.STA);
                _uiThread.Start();
            }

            public Task<PageInbox> Page => _page.Task.TimeoutAfter(60000);

            private void Run(string root, string startupUri)
            {
                try
                {
                    using (var ioc = new AutofacApplicationComponentContainer())
                    using (var scope = MainAppTests.BuildAsProgramDoes(ioc, root, out _))
                    {
                        var settings = Path.Combine(scope.Resolve<IDiskLayoutConfiguration>().GlobalConfigurationFolderPath, "settings.cfg");
                        var protectedUri = scope.Resolve<IGlobalUserAccountDataEncryptionService>().EncryptData(Encoding.UTF8.GetBytes(startupUri));
                        FileSystemUtilities.CreateFolderFromFileName(settings);
                        File.WriteAllText(settings, JsonConvert.SerializeObject(new GlobalConfigurationData
                        {
                            RegisteredClients = new[] { new GlobalConfigurationClientData { ClientId = "client1", StartupUri = Convert.ToBase64String(protectedUri) } }
                        }));

                        var dispatcher = scope.Resolve<IGlobalMessageDispatcher>();
                        Func<object, MessageDispatcherPublishedEventArgs, CancellationToken, Task> onPublished = (sender, args, token) =>
                        {
                            _published.Add(args.PublishedMessage);
                            return Task.CompletedTask;
                        };
                        dispatcher.MessagePublished += onPublished;
                        _form = scope.Resolve<GlobalMainForm>();
                        _form.Load += async (sender, args) =>
                        {
                            try
                            {
                                GC.KeepAlive(scope.Resolve<SynchronizationContextSwitcher>()); // captures this UI thread
                                await scope.Resolve<IGlobalConfigurationService>().LoadClientsAsync();
                                _page.TrySetResult(new PageInbox(dispatcher, _published));
                            }
                            catch (Exception ex)
                            {
                                _page.TrySetException(ex);
                            }
                        };
                        System.Windows.Forms.Application.Run(_form);
                        GC.KeepAlive(onPublished);
                    }
                }
                catch (Exception ex)
                {
                    _page.TrySetException(ex);
                }
            }

            public void Dispose()
            {
                if (_form != null && _form.IsHandleCreated)
                    _form.BeginInvoke(new Action(_form.Close));
                _uiThread.Join(10000);
            }
        }
    }

    /// <summary>
    /// The page's side of the dispatcher: sends a request with the client's id and takes the messages the
    /// host publishes, in whatever order they come. An ErrorNotificationMessage in place of the awaited
    /// notification fails the test with its details.
    /// </summary>
    internal sealed class PageInbox
    {
        private readonly IGlobalMessageDispatcher _dispatcher;
        private readonly BlockingCollection<IReadOnlyMessageContext> _published;
        private readonly List<IReadOnlyMessageContext> _unread = new List<IReadOnlyMessageContext>();

        public PageInbox(IGlobalMessageDispatcher dispatcher, BlockingCollection<IReadOnlyMessageContext> published)
        {
            _dispatcher = dispatcher;
            _published = published;
        }

        public async Task<T> SendAsync<T>(RequestMessage request, params MessageContext[] contexts) where T : NotificationMessage
        {
            var requestContext = request.CreateContext(contexts.Concat(new[] { new ClientIdMessageContext { ClientId = "client1" } }).ToArray());
            await _dispatcher.ProcessMessageAsync(requestContext);
            var messageId = requestContext.GetContext<IdentityMessageContext>().MessageId;
            return Next<T>(reply => reply.GetContext<IdentityMessageContext>().CorrelationMessageId == messageId);
        }

        public T Next<T>(Func<IReadOnlyMessageContext, bool> match = null, int timeoutSeconds = 30) where T : NotificationMessage
        {
            for (var deadline = DateTime.UtcNow.AddSeconds(timeoutSeconds); ;)
            {
                var found = _unread.FirstOrDefault(message => (message.Message is T || message.Message is ErrorNotificationMessage) && (match == null || match(message)));
                if (found != null)
                {
                    _unread.Remove(found);
                    if (found.Message is ErrorNotificationMessage error && !(error is T))
                        Assert.Fail($"{error.Error?.GetType().Name} instead of {typeof(T).Name}: {error.Error?.DisplayMessage} {error.Error?.Details}");
                    return (T)found.Message;
                }

                var remaining = deadline - DateTime.UtcNow;
                IReadOnlyMessageContext message = null;
                Assert.True(remaining > TimeSpan.Zero && _published.TryTake(out message, remaining), $"No {typeof(T).Name} was published.");
                _unread.Add(message);
            }
        }
    }

    /// <summary>
    /// The JaldaLin server stand-in (stubs/JaldaLinServer, built in the solution) as a child process on a
    /// free port of 127.0.0.1, serving its sample pages and storing uploads in a temporary folder.
    /// </summary>
    internal sealed class ServerStandIn : IDisposable
    {
        private readonly Process _process;
        public readonly string Storage = Path.Combine(Path.GetTempPath(), "jl-server-" + Guid.NewGuid().ToString("N"));
        public readonly string Url;

        public ServerStandIn()
        {
            // The tests run from tests/JaldaLin.Tests/bin/<Configuration>/<TargetFramework>/.
            var testOutput = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var checkout = testOutput.Parent.Parent.Parent.Parent.Parent.FullName;
            var stub = Path.Combine(checkout, "stubs", "JaldaLinServer");
            var exe = Path.Combine(stub, "bin", testOutput.Parent.Name, testOutput.Name, "JaldaLinServer.exe");
            Assert.True(File.Exists(exe), $"{exe} is not built (dotnet build JaldaLin.sln).");

            var port = FreePort();
            Url = $"http://127.0.0.1:{port}/";
            var startInfo = new ProcessStartInfo("mono", $"\"{exe}\" {port} \"{Path.Combine(stub, "pages")}\" \"{Storage}\"") { UseShellExecute = false, RedirectStandardOutput = true };
            _process = Process.Start(startInfo);
            var listening = _process.StandardOutput.ReadLineAsync();
            Assert.True(listening.Wait(TimeSpan.FromSeconds(30)) && listening.Result?.StartsWith("JaldaLin server stand-in listening") == true, "The server stand-in did not start.");
            _ = _process.StandardOutput.ReadToEndAsync();
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            if (!_process.HasExited)
                _process.Kill();
            _process.WaitForExit(10000);
            _process.Dispose();
            FileSystemUtilities.DeleteFolder(Storage);
        }
    }
}
