using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JaldaLin.Application.Ioc;
using JaldaLin.Application.WebApi;
using JaldaLin.Authentication;
using JaldaLin.Ioc;
using JaldaLin.Validations.Errors;
using Xunit;

namespace JaldaLin.Tests
{
    public class ApplicationContainerTests
    {
        public interface IShared { }
        public interface IPerClient { }
        public interface IRepository<T> { }
        public interface IFactoryMade<T> { }
        public sealed class Shared : IShared, IDisposable { public bool IsDisposed; public void Dispose() => IsDisposed = true; }
        public sealed class PerClient : IPerClient, IDisposable { public bool IsDisposed; public void Dispose() => IsDisposed = true; }
        public sealed class Repository<T> : IRepository<T> { }
        public sealed class FactoryMade<T> : IFactoryMade<T> { }

        /// <summary>Takes the root scope the way GlobalMessageDispatcher does.</summary>
        public sealed class Dispatcher
        {
            public Dispatcher(IUnitOfWorkScope rootScope) => RootScope = rootScope;
            public IUnitOfWorkScope RootScope { get; }
        }

        [Fact]
        public void UnitsOfWorkShareSingleInstancesAndEachOwnsItsPerLifetimeScopeInstances()
        {
            // Bound as the main app and launcher Programs do: the root scope through a factory read after Build.
            IUnitOfWorkScope processingScope = null;
            Shared shared;
            using (var container = new AutofacApplicationComponentContainer())
            {
                container.BindToFactory(resolver => processingScope, ComponentBindingScope.OwnerScope);
                container.BindToImplementation<IShared, Shared>(ComponentBindingScope.Application);
                container.BindToImplementation<IPerClient, PerClient>(ComponentBindingScope.PerUnitOfWork);
                container.BindToImplementation<Dispatcher, Dispatcher>(ComponentBindingScope.SingleInstance);
                processingScope = container.Build();

                using (processingScope)
                {
                    var root = processingScope.Resolve<Dispatcher>().RootScope;
                    Assert.Same(processingScope, root);

                    var first = root.CreateUnitOfWork();
                    var second = root.CreateUnitOfWork();
                    shared = (Shared)first.Resolve<IShared>();
                    var perClient = (PerClient)first.Resolve<IPerClient>();
                    Assert.Same(shared, second.Resolve<IShared>());
                    Assert.Same(perClient, first.Resolve<IPerClient>());
                    Assert.NotSame(perClient, second.Resolve<IPerClient>());

                    first.Dispose();
                    Assert.True(perClient.IsDisposed);
                    Assert.False(shared.IsDisposed);
                    Assert.NotNull(second.Resolve<IPerClient>());
                    second.Dispose();
                }
            }

            Assert.True(shared.IsDisposed);
        }

        [Fact]
        public void OpenGenericBindingsResolveAndRegistrationAfterBuildThrows()
        {
            using (var container = new AutofacApplicationComponentContainer())
            {
                // As MainAppLogger/LauncherLogger bind Logger<> to ILogger<>.
                container.BindToImplementation(typeof(Repository<>), ComponentBindingScope.Transient, typeof(IRepository<>));
                container.BindToFactory(typeof(IFactoryMade<>), (resolver, types) => Activator.CreateInstance(typeof(FactoryMade<>).MakeGenericType(types)));

                var root = container.Build();

                Assert.IsType<Repository<string>>(root.Resolve<IRepository<string>>());
                Assert.IsType<FactoryMade<int>>(root.Resolve<IFactoryMade<int>>());
                Assert.Null(root.TryResolve<IShared>());
                Assert.Throws<InvalidOperationException>(() => container.BindToImplementation<IShared, Shared>());
                Assert.Throws<InvalidOperationException>(() => container.BindToInstance<IShared>(new Shared()));
                Assert.Same(root, container.Build());
            }
        }
    }

    public class WebApiClientTests
    {
        public class SampleDto
        {
            public string Name { get; set; }
        }

        [Fact]
        public async Task GetCallsTheVersionedEntityUrlWithSignedHeadersAndReadsTheData()
        {
            using (var server = new LocalServer())
            {
                var configuration = NewConfiguration(server);
                configuration.AuthenticationSecret = "secret";
                configuration.Credentials = new CredentialCache
                {
                    { configuration.BaseApiUrl, "Bearer", new NetworkCredential { Password = "token" } },
                };
                var statuses = new List<WebApiRequestStatus>();
                var received = server.ReplyOnceAsync(200, "{\"data\": {\"name\": \"first\"}, \"metadata\": null, \"errors\": [], \"success\": true}");

                using (var client = new WebApiClient(configuration))
                {
                    var result = await client.GetAsync<SampleDto>(request => request
                        .ForId(7)
                        .WithQuery(new Dictionary<string, string> { { "q", "a b" } })
                        .WithHeader("X-Extra", "1")
                        .WithProgressUpdate(report => { statuses.Add(report.Status); return Task.CompletedTask; }));
                    var call = await received;

                    Assert.True(result.Success);
                    Assert.Equal("first", result.Data.Name);
                    Assert.Equal("GET", call.Method);
                    Assert.Equal("/api/v4/Sample/7/?q=a%20b", call.RawUrl);
                    Assert.Equal("Bearer token", call.Headers["Authorization"]);
                    Assert.Equal("1", call.Headers["X-Extra"]);
                    Assert.StartsWith("Tests/1.2", call.Headers["User-Agent"]);

                    var expectedSignature = await new JaldaLinHmacAlgorithmFactory().For(configuration.ApiVersion).GenerateSignatureAsync(
                        new JaldaLinHmacAlgorithmParameters
                        {
                            Secret = "secret",
                            Token = "token",
                            Timestamp = call.Headers["JaldaLin-Request-Timestamp"],
                            RequestHostName = "127.0.0.1",
                            RequestPath = "/api/v4/Sample/7/",
                            RequestEncodedQueryString = "?q=a%20b",
                            RequestVerb = "GET",
                        },
                        CancellationToken.None);
                    Assert.Equal(expectedSignature, call.Headers["JaldaLin-Request-Signature"]);
                    Assert.Equal(WebApiRequestStatus.CompletedSuccessfully, statuses.Last());
                }
            }
        }

        [Theory]
        [InlineData(401, "", typeof(NotAuthenticatedSecurityError))]
        [InlineData(500, "boom", typeof(InternalError))]
        public async Task AnErrorStatusGivesAFailedResultWithItsError(int statusCode, string body, Type errorType)
        {
            using (var server = new LocalServer())
            using (var client = new WebApiClient(NewConfiguration(server)))
            {
                var statuses = new List<WebApiRequestStatus>();
                var received = server.ReplyOnceAsync(statusCode, body);

                var result = await client.CreateAsync(new SampleDto { Name = "new" }, request => request
                    .WithProgressUpdate(report => { statuses.Add(report.Status); return Task.CompletedTask; }));
                var call = await received;

                Assert.Equal("POST", call.Method);
                Assert.Contains("\"Name\":\"new\"", call.Body);
                Assert.False(result.Success);
                var error = Assert.Single(result.Errors);
                Assert.IsType(errorType, error);
                Assert.False(string.IsNullOrEmpty(error.Message));
                Assert.Equal(WebApiRequestStatus.Failed, statuses.Last());
            }
        }

        private static WebApiClientConfiguration NewConfiguration(LocalServer server)
        {
            return new WebApiClientConfiguration(new Uri(server.BaseUrl + "api/"), new Version(4, 0))
            {
                ApplicationName = "Tests",
                ApplicationVersion = new Version(1, 2),
                RequestTimeout = TimeSpan.FromSeconds(30),
            };
        }

        private sealed class ReceivedCall
        {
            public string Method;
            public string RawUrl;
            public NameValueCollection Headers;
            public string Body;
        }

        /// <summary>An HttpListener on 127.0.0.1 that answers one request.</summary>
        private sealed class LocalServer : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();

            public LocalServer()
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                var port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();

                BaseUrl = $"http://127.0.0.1:{port}/";
                _listener.Prefixes.Add(BaseUrl);
                _listener.Start();
            }

            public string BaseUrl { get; }

            public async Task<ReceivedCall> ReplyOnceAsync(int statusCode, string body)
            {
                var context = await _listener.GetContextAsync();
                var call = new ReceivedCall
                {
                    Method = context.Request.HttpMethod,
                    RawUrl = context.Request.RawUrl,
                    Headers = new NameValueCollection(context.Request.Headers),
                };
                using (var reader = new System.IO.StreamReader(context.Request.InputStream, Encoding.UTF8))
                    call.Body = await reader.ReadToEndAsync();

                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = statusCode;
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                context.Response.Close();
                return call;
            }

            public void Dispose() => _listener.Close();
        }
    }
}
