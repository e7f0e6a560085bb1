using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using JaldaLin.Application.Ioc;
using JaldaLin.Companion;
using JaldaLin.Companion.Configuration;
using JaldaLin.Companion.Contexts;
using JaldaLin.Companion.Exceptions.Configuration;
using JaldaLin.Companion.Exceptions.Cryptography;
using JaldaLin.Companion.Exceptions.InterProcessCommunication;
using JaldaLin.Companion.Launcher;
using JaldaLin.Companion.MessageHandling;
using JaldaLin.Companion.Services;
using JaldaLin.IO;
using JaldaLin.Ioc;
using JaldaLin.Services.Contracts.Companion.Configuration.Contexts;
using JaldaLin.Services.Contracts.Companion.Configuration.Data;
using JaldaLin.Services.Contracts.Companion.Configuration.Notifications;
using JaldaLin.Services.Contracts.Companion.Configuration.Requests;
using JaldaLin.Services.Contracts.Companion.General.Contexts;
using JaldaLin.Services.Contracts.Companion.General.Notifications;
using JaldaLin.Services.Contracts.Companion.General.Requests;
using JaldaLin.Services.Contracts.Companion.HostEnvironment.Notifications;
using JaldaLin.Services.Contracts.Companion.HostEnvironment.Requests;
using JaldaLin.Services.Contracts.Companion.HostUiService.Notifications;
using JaldaLin.Services.Contracts.Companion.HostUiService.Requests;
using JaldaLin.Services.Contracts.Companion.ToastNotifications.Notifications;
using JaldaLin.Services.Contracts.Companion.ToastNotifications.Requests;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace JaldaLin.Tests
{
    /// <summary>
    /// Builds the companion services the way the programs do (their binding classes on the Autofac
    /// container), with a test key in place of the program's signing key and a temporary disk layout.
    /// </summary>
    public sealed class CompanionHost : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "jl-companion-" + Guid.NewGuid().ToString("N"));
        public readonly RecordingPublisher Published = new RecordingPublisher();
        private readonly AutofacApplicationComponentContainer _container = new AutofacApplicationComponentContainer();
        public readonly IUnitOfWorkScope Scope;

        public CompanionHost(Action<IComponentContainer> extraBindings = null)
        {
            IUnitOfWorkScope scope = null;
            _container.BindToFactory(_ => scope, ComponentBindingScope.OwnerScope);
            _container.BindToInstance<IDiskLayoutConfiguration>(new TestDiskLayout(Root));
            _container.BindToInstance<ICompanionCryptographyServiceConfiguration>(new TestCryptographyConfiguration());
            _container.BindToInstance<IInterProcessConfiguration>(new TestInterProcessConfiguration());
            _container.BindToInstance<ILoggerFactory>(NullLoggerFactory.Instance);
            _container.BindToImplementation(typeof(Logger<>), ComponentBindingScope.Transient, typeof(ILogger<>));
            _container.BindToInstance<IClientMessagePublisher>(Published);
            _container.BindToImplementation<IClientHostUiService, IGlobalApplicationService, IGlobalHostNotificationService, WindowServices>(ComponentBindingScope.SingleInstance);
            CommonCompanionBindings.Register(_container);
            CompanionNetStandardServiceBindings.RegisterServices(_container);
            CompanionWinClassicServiceBindings.RegisterServices(_container);
            extraBindings?.Invoke(_container);
            Scope = scope = _container.Build();
        }

        public T Resolve<T>() where T : class => Scope.Resolve<T>();

        public void Dispose()
        {
            _container.Dispose();
            FileSystemUtilities.DeleteFolder(Root);
        }

        private sealed class TestDiskLayout : CommonWinClassicDiskLayoutConfiguration, IDiskLayoutConfiguration
        {
            private readonly string _root;
            public TestDiskLayout(string root) => _root = root;
            protected override string ApplicationRootFolder => _root;
            protected override string LogFolderName => "Tests";
        }

        /// <summary>The main app's windows serve these requests; the library tests send none of them.</summary>
        private sealed class WindowServices : IClientHostUiService, IGlobalApplicationService, IGlobalHostNotificationService
        {
            public Task<IReadOnlyMessageContext<HostUiWindowPropertiesChangedNotificationMessage>> SetWindowPropertiesAsync(IReadOnlyMessageContext<HostUiSetWindowPropertiesRequestMessage> request) => throw new NotSupportedException();
            public Task<IReadOnlyMessageContext<HostUiWindowPropertiesChangedNotificationMessage>> GetWindowPropertiesAsync(IReadOnlyMessageContext<HostUiGetWindowPropertiesRequestMessage> request) => throw new NotSupportedException();
            public Task<IReadOnlyMessageContext<HostUiUrlNavigatedNotificationMessage>> NavigateToUrlAsync(IReadOnlyMessageContext<HostUiNavigateUrlRequestMessage> request) => throw new NotSupportedException();
            public Task<IReadOnlyMessageContext<HostUiApplicationExitingNotificationMessage>> ExitApplicationAsync(IReadOnlyMessageContext<HostUiExitApplicationRequestMessage> request) => throw new NotSupportedException();
            public Task<IReadOnlyMessageContext<ToastNotificationCreatedNotificationMessage>> CreateToastNotificationAsync(IReadOnlyMessageContext<ToastNotificationCreateRequestMessage> request) => throw new NotSupportedException();
            public Task<IReadOnlyMessageContext<ToastNotificationDestroyedNotificationMessage>> DestroyToastNotificationAsync(IReadOnlyMessageContext<ToastNotificationDestroyRequestMessage> request) => throw new NotSupportedException();
            public Task<IReadOnlyMessageContext<ToastNotificationResolvedNotificationMessage>> ResolveToastNotificationsAsync(IReadOnlyMessageContext<ToastNotificationResolveRequestMessage> request) => throw new NotSupportedException();
            public Task<IReadOnlyMessageContext<ToastNotificationListedNotificationMessage>> ListToastNotificationsAsync(IReadOnlyMessageContext<ToastNotificationListRequestMessage> request) => throw new NotSupportedException();
        }

        private sealed class TestInterProcessConfiguration : IInterProcessConfiguration
        {
            public TimeSpan InterProcessCommunicationServerTimeout => TimeSpan.FromSeconds(2);
            public string InterProcessCommunicationChannelName { get; } = "jl-test-" + Guid.NewGuid().ToString("N");
            public byte[] InterProcessHandshake => new byte[] { 1, 2, 3 };
        }
    }

    /// <summary>A key pair made by the test; the program's own key stays in its configuration.</summary>
    public sealed class TestCryptographyConfiguration : ICompanionCryptographyServiceConfiguration
    {
        private static readonly string _keyPair = CreateKeyPair();
        public string SigningAlgorithmInitializationParameters { get; set; } = _keyPair;
        public string EncryptionAlgorithmInitializationKey { get; } = Convert.ToBase64String(new byte[32]);

        public static string CreateKeyPair()
        {
            using (var rsa = new RSACryptoServiceProvider(2048))
                return rsa.ToXmlString(true);
        }
    }

    /// <summary>The client side of the dispatcher: records what it publishes to the page.</summary>
    public sealed class RecordingPublisher : IClientMessagePublisher
    {
        public readonly BlockingCollection<IReadOnlyMessageContext> Messages = new BlockingCollection<IReadOnlyMessageContext>();

        public Task SendMessageAsync<TNotification>(IReadOnlyMessageContext<TNotification> messageContext, bool preventMessageLogging = false)
            where TNotification : NotificationMessage
        {
            Messages.Add(messageContext);
            return Task.CompletedTask;
        }
    }

    public class CompanionTests
    {
        private sealed class UnknownRequestMessage : RequestMessage
        {
        }

        [Fact]
        public async Task TheDispatcherRoutesEachRequestToItsServiceAndAnswersTheRestWithAnError()
        {
            using (var host = new CompanionHost())
            {
                var dispatcher = host.Resolve<IGlobalMessageDispatcher>();
                await dispatcher.RegisterClientAsync("client1");
                var page = new PageInbox(dispatcher, host.Published.Messages);

                var key = new ConfigurationKeyMessageContext { ConfigurationKey = "k1" };
                await page.SendAsync<ConfigurationKeySetNotificationMessage>(new ConfigurationSetKeyRequestMessage { Data = new ClientConfigurationEntryData { Value = "v1" } }, key);
                Assert.Equal("v1", (await page.SendAsync<ConfigurationKeyResolvedNotificationMessage>(new ConfigurationResolveKeyRequestMessage(), key)).Data.Value);

                Environment.SetEnvironmentVariable("JL_TEST_VALUE", "42");
                Assert.Equal("42", (await page.SendAsync<HostEnvironmentVariableResolvedNotificationMessage>(new HostEnvironmentResolveEnvironmentVariableRequestMessage { VariableName = "%JL_TEST_VALUE%" })).VariableValue);

                await page.SendAsync<ErrorNotificationMessage>(new UnknownRequestMessage());
                await page.SendAsync<ErrorNotificationMessage>(new HostEnvironmentResolveEnvironmentVariableRequestMessage());
            }
        }

        [Fact]
        public async Task AnIpcMessageReachesTheServersDispatcherAndASecondServerIsRefused()
        {
            using (var host = new CompanionHost())
            {
                var received = new TaskCompletionSource<RequestMessage>();
                var dispatcher = host.Resolve<IGlobalMessageDispatcher>();
                Func<object, JaldaLin.Companion.MessageHandling.EventArgs.MessageDispatcherProcessingEventArgs, System.Threading.CancellationToken, Task> onProcessing = (sender, args, token) =>
                {
                    received.TrySetResult(args.RequestMessage.Message);
                    return Task.CompletedTask;
                };
                dispatcher.MessageProcessing += onProcessing;
                host.Resolve<IGlobalInterProcessMessageServer>().StartHandlingIncomingMessages(2000);
                // A first client with a wrong handshake does not stop the server; it is dropped (read gives -1).
                var ipc = host.Resolve<IInterProcessConfiguration>();
                using (var wrongClient = new System.IO.Pipes.NamedPipeClientStream(".", ipc.InterProcessCommunicationChannelName))
                {
                    wrongClient.Connect(20000);
                    wrongClient.Write(new byte[ipc.InterProcessHandshake.Length], 0, ipc.InterProcessHandshake.Length);
                    Assert.Equal(-1, wrongClient.ReadByte());
                }

                await host.Resolve<IGlobalInterProcessMessageClient>().SendMessageAsync(new ConfigurationListClientsRequestMessage().CreateContext());
                Assert.IsType<ConfigurationListClientsRequestMessage>(await received.Task.TimeoutAfter(20000));
                GC.KeepAlive(onProcessing);

                var configuration = host.Resolve<IInterProcessConfiguration>();
                using (var secondInstance = new CompanionHost(container => container.BindToInstance(configuration)))
                {
                    // A thread of its own, as a second process would be: the first server's mutex owner may be a pool thread.
                    Exception refusal = null;
                    var secondStart = new System.Threading.Thread(() => refusal = Record.Exception(() => secondInstance.Resolve<IGlobalInterProcessMessageServer>().StartHandlingIncomingMessages(500)));
                    secondStart.Start();
                    secondStart.Join();
                    Assert.IsType<JaldaLinCompanionIpcServerAlreadyStartedException>(refusal);
                }
            }
        }

        [Fact]
        public void SignaturesVerifyOnlyForTheSignedDataAndTheSigningKey()
        {
            using (var host = new CompanionHost())
            {
                var crypto = host.Resolve<IGlobalCompanionCryptographyService>();
                var data = new byte[] { 1, 2, 3 };
                var signature = crypto.SignData(data);
                crypto.VerifySignature(data, signature);
                Assert.Throws<JaldaLinCompanionSignatureValidationFailedException>(() => crypto.VerifySignature(new byte[] { 1, 2, 4 }, signature));

                var configuration = (TestCryptographyConfiguration)host.Resolve<ICompanionCryptographyServiceConfiguration>();
                configuration.SigningAlgorithmInitializationParameters = TestCryptographyConfiguration.CreateKeyPair();
                Assert.Throws<JaldaLinCompanionSignatureValidationFailedException>(() => crypto.VerifySignature(data, signature));

                string iv = null;
                var encrypted = crypto.Encrypt(data, ref iv);
                Assert.Equal(data, crypto.Decrypt(encrypted, iv));
            }
        }

        [Fact]
        public void OfflineConfigurationRoundTripsAndATamperedFileIsRejected()
        {
            using (var host = new CompanionHost())
            {
                var service = host.Resolve<IGlobalCompanionOfflineConfigurationService>();
                var file = Path.Combine(host.Root, "client.dfc");
                service.SaveOfflineConfiguration(new OfflineClientConfiguration { ClientId = "c1", HomePageUrl = "http://127.0.0.1/" }, file, Path.Combine(host.Root, "t1"));

                var loaded = service.LoadOfflineConfiguration(file, Path.Combine(host.Root, "t2"));
                Assert.Equal("c1", loaded.ClientId);
                Assert.Equal("http://127.0.0.1/", loaded.HomePageUrl);

                var settings = Path.Combine(host.Root, "t1", "settings.cfg");
                File.WriteAllText(settings, File.ReadAllText(settings).Replace("c1", "c2"));
                FileSystemUtilities.Compress(Path.Combine(host.Root, "t1"), file, CompressOptions.Overwrite);
                Assert.Throws<JaldaLinCompanionInvalidConfigurationException>(() => service.LoadOfflineConfiguration(file, Path.Combine(host.Root, "t3")));
            }
        }

        [Fact]
        public async Task TheRunnerRunsAnActionSetItsFailureBranchAndRejectsATamperedSet()
        {
            using (var host = new CompanionHost())
            {
                var setFolder = Path.Combine(host.Root, "set");
                Directory.CreateDirectory(setFolder);
                File.WriteAllText(Path.Combine(setFolder, "a.txt"), "payload");
                var copied = Path.Combine(host.Root, "out", "b.txt");
                var packaging = host.Resolve<IGlobalCompanionUpdatePackagingService>();
                packaging.SaveActions(new LauncherActionSet
                {
                    Actions = new[]
                    {
                        new LauncherAction { ActionId = 1, ActionType = LauncherActionType.CopyFile, Source = "%CompanionExecutingActionSetFolderPath%/a.txt", Destination = copied },
                        new LauncherAction { ActionId = 2, ActionType = LauncherActionType.ValidateFileSHA512OrAssertFail, Source = copied, Destination = FileSystemUtilities.SHA512(Path.Combine(setFolder, "a.txt")) },
                        new LauncherAction { ActionId = 3, ActionType = LauncherActionType.FailValidationForTesting },
                        new LauncherAction { ActionId = 4, ActionType = LauncherActionType.DeleteFile, Destination = copied, RunOnlyIfAnyPreviousActionFailed = new[] { 3 } },
                    }
                }, setFolder);

                var result = await host.Resolve<ILauncherActionSetRunner>().ProcessActionSetAsync(setFolder);
                Assert.Equal(new[] { true, true, false, true }, result.ActionResults.Select(actionResult => actionResult.IsSuccessful));
                Assert.False(result.IsSuccessful);
                Assert.False(File.Exists(copied));

                File.AppendAllText(Path.Combine(setFolder, CompanionConstants.DefaultActionSetFileName), " ");
                var tampered = await host.Resolve<ILauncherActionSetRunner>().ProcessActionSetAsync(setFolder);
                Assert.False(tampered.IsSuccessful);
                Assert.Null(Assert.Single(tampered.ActionResults).ActionId);
            }
        }
    }

    internal static class TaskTimeoutExtensions
    {
        public static async Task<T> TimeoutAfter<T>(this Task<T> task, int milliseconds)
        {
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(milliseconds)));
            return await task;
        }
    }
}
