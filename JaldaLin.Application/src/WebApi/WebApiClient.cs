/*
 * Sends typed REST calls to a versioned web API and turns replies and transport failures into
 * OperationResult values. The public CRUD and search methods each fill a
 * WebApiClientRequestBuilder and pass it to the two-type CallAsync. CallAsync builds the absolute
 * URI once and then loops: prepare the content, build and sign the request, send it, and read the
 * body or stream a download. It follows a redirect to an unvisited Location; otherwise it parses
 * the reply and returns. The HttpClient, its handler, the cookies, the JSON settings and a
 * cancellation source tripped by Dispose are shared by all calls. RequestCreated fires before each
 * call, and RequestCompleted fires after each parsed result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JaldaLin.Application.Exceptions;
using JaldaLin.Authentication;
using JaldaLin.Extensions;
using JaldaLin.Application.WebApi.Events;
using JaldaLin.Validations;
using JaldaLin.Validations.Errors;
using JaldaLin.Validations.Metadata;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace JaldaLin.Application.WebApi
{
    /// <summary>
    /// Disposable because it holds the HttpClient and the cancellation source, and, unless an
    /// override handler was supplied, the message handler it created.
    /// </summary>
    public class WebApiClient: IDisposable
    {
        /// <summary>
        /// Type-name endings removed, ignoring case, when deriving an entity path;
        /// ResolveEntityRelativeUrl strips at most one of them.
        /// </summary>
        private static readonly string[] _restEntitySuffixes = new[] {"dto"};
        private readonly HttpClient _httpClient;
        /// <summary>
        /// Given only to the handler built by the constructor, so cookies set by the server are
        /// replayed on later calls through this instance; an override handler does not receive it.
        /// </summary>
        private readonly CookieContainer _cookieContainer = new CookieContainer();
        /// <summary>
        /// Cancelled by Dispose; each call links its own token to this one, so disposing the client
        /// aborts sends that are still in flight.
        /// </summary>
        private readonly CancellationTokenSource _disposingCancellationTokenSource = new CancellationTokenSource();
        private bool _isDisposed;
        private readonly HttpMessageHandler _httpMessageHandler;
        /// <summary>
        /// True only when the constructor created the handler; it decides whether HttpClient and
        /// Dispose release that handler.
        /// </summary>
        private readonly bool _httpMessageHandlerIsOwned;
        private readonly WebApiClientConfiguration _configuration;
        private readonly JsonSerializerSettings _serializationSettings;
        private readonly JaldaLinHmacAlgorithmFactory _hmacAlgorithmFactory;
        /// <summary>
        /// Incremented at the start of every send attempt, including redirect repeats, and
        /// decremented in that attempt's finally block, so it counts attempts in flight across
        /// threads.
        /// </summary>
        private volatile int _requestCount;

        public WebApiClient(WebApiClientConfiguration configuration)
        {
            // The application name and version feed the User-Agent header. The API version picks
            // the URL segment, the HMAC algorithm and the multipart layout, and BaseApiUrl roots
            // every URI.
            Requires.NotNull(configuration, nameof(configuration));
            Requires.NotNullOrEmpty(configuration.ApplicationName, nameof(configuration.ApplicationName));
            Requires.NotNull(configuration.ApiVersion, nameof(configuration.ApiVersion));
            Requires.NotNull(configuration.ApplicationVersion, nameof(configuration.ApplicationVersion));
            Requires.NotNull(configuration.BaseApiUrl, nameof(configuration.BaseApiUrl));
            
            _configuration = configuration;

            // One settings object serves both request bodies and response parsing.
            // TypeNameHandling.Auto writes and reads type names where the declared type differs,
            // filtered by the configured binder, and unknown response members are ignored.
            _serializationSettings = new JsonSerializerSettings
            {
                SerializationBinder = configuration.SerializationBinder,
                TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple,
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                TypeNameHandling = TypeNameHandling.Auto,
                MissingMemberHandling = MissingMemberHandling.Ignore
            };

            // Without an override the client builds and keeps its own handler; with one, none of
            // the handler settings below are applied.
            if (_configuration.HttpMessageHandlerOverride == null)
            {
                // Automatic redirects are off so CallAsync sees 3xx responses and follows them
                // itself, rebuilding and re-signing the request for each new URI.
                var httpMessageHandler = new HttpClientHandler
                {
                    AllowAutoRedirect = false,
                    PreAuthenticate = true,
                    CookieContainer = _cookieContainer,
                    UseCookies = true,
                    DefaultProxyCredentials = CredentialCache.DefaultCredentials
                };

                if (_configuration.Credentials != null)
                {
                    // With token authentication and a NetworkCredential, the password is the
                    // bearer token that PrepareHttpRequestAsync sends, so it is kept off the
                    // handler. Any other credential type, or no configured secret, goes to the
                    // handler.
                    if (_configuration.AuthenticationSecret == null || !(configuration.Credentials is NetworkCredential))
                    {
                        httpMessageHandler.Credentials = _configuration.Credentials;
                    }
                }

                // Client certificate authentication: the certificate is looked up by thumbprint in
                // the personal store and attached to every request sent through this handler.
                if (_configuration.AuthenticationClientCertificateThumbprint != null)
                {
                    httpMessageHandler.ClientCertificateOptions = ClientCertificateOption.Manual;
                    httpMessageHandler.CheckCertificateRevocationList = false;
                    
                    var certificate = X509Extensions.LoadCertificateByThumbprintOrThrow(StoreName.My, _configuration.AuthenticationClientCertificateThumbprint, true);

                    httpMessageHandler.ClientCertificates.Add(certificate);
                }

                // GZip and Deflate are enabled only on handlers reporting support; compressed
                // replies are then inflated before ExtractRawResponseAsync reads them.
                if (httpMessageHandler.SupportsAutomaticDecompression)
                {
                    httpMessageHandler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                }

                _httpMessageHandler = httpMessageHandler;
                _httpMessageHandlerIsOwned = true;
            }
            else
            {
                _httpMessageHandler = _configuration.HttpMessageHandlerOverride;
                _httpMessageHandlerIsOwned = false;
            }
            
            // The second argument lets the HttpClient dispose the handler only when it was created
            // here.
            _httpClient = new HttpClient(_httpMessageHandler, _httpMessageHandlerIsOwned);
            _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // JSON is preferred; plain text is accepted at quality 0.8.
            _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("text/plain", 0.8));
            _httpClient.DefaultRequestHeaders.AcceptCharset.Add(new StringWithQualityHeaderValue("UTF-8"));
            _httpClient.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue(_configuration.ApplicationName, _configuration.ApplicationVersion.ToString()));

            // Without a configured value, HttpClient keeps its own default timeout.
            if (_configuration.RequestTimeout.HasValue)
            {
                _httpClient.Timeout = _configuration.RequestTimeout.Value;
            }

            _hmacAlgorithmFactory = new JaldaLinHmacAlgorithmFactory();
            // Empty handlers keep both events non-null, so CallAsync can raise them without null
            // checks.
            this.RequestCompleted += (sender, ev) => { };
            this.RequestCreated += (sender, ev) => { };
        }

        public event EventHandler<WebApiClientRequestCompletedEventArgs> RequestCompleted;
        public event EventHandler<WebApiClientRequestCreatedEventArgs> RequestCreated;
        
        /// <summary>
        /// Requests metadata/{entity}/ for TEntity; the metadata flag makes
        /// ResolveEntityRelativeUrl ignore any entity id.
        /// </summary>
        public async Task<OperationResult<TEntity>> GetMetadataAsync<TEntity>()
            where TEntity: class
        {
            var result = await CallAsync<TEntity>(new WebApiClientRequestBuilder().MetdataRequestedOnly(true).WithVerb(HttpMethod.Get))
                             .ConfigureAwait(false);
            
            return result;
        }

        /// <summary>
        /// TEntity drives the URL, while the response is parsed as a DtoCollection of it. The
        /// optional callback can adjust the builder; if it returns null, the unmodified builder is
        /// used.
        /// </summary>
        public async Task<OperationResult<DtoCollection<TEntity>>> GetAllAsync<TEntity>(Func<WebApiClientRequestBuilder, WebApiClientRequestBuilder> requestOptions = null)
            where TEntity: class
        {
            var requestBuilder = new WebApiClientRequestBuilder().WithVerb(HttpMethod.Get);
            var result = await CallAsync<TEntity, DtoCollection<TEntity>>(requestOptions?.Invoke(requestBuilder) ?? requestBuilder)
                             .ConfigureAwait(false);
            
            return result;
        }

        /// <summary>
        /// A GET that carries a body object: GetAbsoluteUri converts filterDto into query string
        /// parameters and clears it, so no body is sent.
        /// </summary>
        public async Task<OperationResult<DtoCollection<TEntity>>> SearchAsync<TEntity>(object filterDto, Func<WebApiClientRequestBuilder, WebApiClientRequestBuilder> requestOptions = null)
            where TEntity: class
        {
            var requestBuilder = new WebApiClientRequestBuilder(filterDto).WithVerb(HttpMethod.Get);
            var result = await CallAsync<TEntity, DtoCollection<TEntity>>(requestOptions?.Invoke(requestBuilder) ?? requestBuilder)
                             .ConfigureAwait(false);
            
            return result;
        }

        public async Task<OperationResult<TEntity>> GetAsync<TEntity>(Func<WebApiClientRequestBuilder, WebApiClientRequestBuilder> requestOptions = null)
            where TEntity: class
        {
            var requestBuilder = new WebApiClientRequestBuilder().WithVerb(HttpMethod.Get);
            var result = await CallAsync<TEntity>(requestOptions?.Invoke(requestBuilder) ?? requestBuilder)
                             .ConfigureAwait(false);
            
            return result;
        }

        /// <summary>
        /// Sends the entity as the JSON body of a PUT to the entity path; the id segment appears
        /// only when the request carries an EntityId or an override URI.
        /// </summary>
        public async Task<OperationResult<TEntity>> UpdateAsync<TEntity>(TEntity entity, Func<WebApiClientRequestBuilder, WebApiClientRequestBuilder> requestOptions = null)
            where TEntity: class
        {
            Requires.NotNull(entity, nameof(entity));
            var requestBuilder = new WebApiClientRequestBuilder(entity).WithVerb(HttpMethod.Put);
            var result = await CallAsync<TEntity>(requestOptions?.Invoke(requestBuilder) ?? requestBuilder)
                             .ConfigureAwait(false);
            
            return result;
        }

        /// <summary>
        /// POST with the entity as the JSON body; the reply is parsed as the same entity type.
        /// </summary>
        public async Task<OperationResult<TEntity>> CreateAsync<TEntity>(TEntity entity, Func<WebApiClientRequestBuilder, WebApiClientRequestBuilder> requestOptions = null)
            where TEntity: class
        {
            Requires.NotNull(entity, nameof(entity));
            var requestBuilder = new WebApiClientRequestBuilder(entity).WithVerb(HttpMethod.Post);
            var result = await CallAsync<TEntity>(requestOptions?.Invoke(requestBuilder) ?? requestBuilder)
                             .ConfigureAwait(false);
            
            return result;
        }

        /// <summary>
        /// Parses the reply as OperationResult of TEntity and hands it back through the non-generic
        /// OperationResult type.
        /// </summary>
        public async Task<OperationResult> DeleteAsync<TEntity>(Func<WebApiClientRequestBuilder, WebApiClientRequestBuilder> requestOptions = null)
            where TEntity: class
        {
            var requestBuilder = new WebApiClientRequestBuilder().WithVerb(HttpMethod.Delete);
            var result = await CallAsync<TEntity>(requestOptions?.Invoke(requestBuilder) ?? requestBuilder)
                             .ConfigureAwait(false);
            
            return result;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the first explicit dispose does any work. Cancellation comes first, so in-flight
        /// calls stop before the client they use is disposed.
        /// </summary>
        protected virtual void Dispose(bool manualDispose)
        {
            if (manualDispose && !_isDisposed)
            {
                _isDisposed = true;
                _disposingCancellationTokenSource.Cancel();
                _httpClient.Dispose();

                if (_httpMessageHandlerIsOwned)
                {
                    _httpMessageHandler.Dispose();
                }
            }
        }
        
        /// <summary>
        /// Shortcut for calls whose response entity type equals the request entity type.
        /// </summary>
        private async Task<OperationResult<TRequestEntity>> CallAsync<TRequestEntity>(WebApiClientRequestBuilder requestBuilder)
            where TRequestEntity: class
        {
            var result = await CallAsync<TRequestEntity, TRequestEntity>(requestBuilder)
                                                .ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Transport errors and bad replies come back as failed results. Cancellations and
        /// unexpected failures are logged through the request status and rethrown with their
        /// original stack trace, and in that case RequestCompleted is not raised.
        /// </summary>
        private async Task<OperationResult<TResponseEntity>> CallAsync<TRequestEntity, TResponseEntity>(WebApiClientRequestBuilder requestBuilder)
            where TRequestEntity : class
            where TResponseEntity : class
        {
            var requestOptions = requestBuilder.Request;
            this.RequestCreated(this, new WebApiClientRequestCreatedEventArgs(requestOptions));
            
            // The linked source cancels when the client is disposed or the caller's token fires;
            // the using block disposes it after the call finishes.
            using (var requestCancellationSource = CancellationTokenSource.CreateLinkedTokenSource(_disposingCancellationTokenSource.Token, requestOptions.CancellationToken))
            {
                var requestCancellationToken = requestCancellationSource.Token;
                // Because the linked token is passed to Task.Run, a call that is already cancelled
                // never starts its body.
                var result = await Task.Run(async () =>
                    {
                        // Kept across redirect repeats so a caller-supplied upload stream is
                        // rewound to the position it had on the first attempt.
                        long? fileStreamPosition = null;
                        // Computed once before the loop. For GET this also moves RequestData into
                        // the query string, so later attempts only swap in the redirected URI.
                        Uri absoluteUri = GetAbsoluteUri<TRequestEntity>(requestOptions);
                        // Holds every URI tried. A redirect is followed only to a Location not yet
                        // in this set, which stops redirect cycles.
                        var visitedUris = new HashSet<Uri> { absoluteUri };

                        // Each pass is one HTTP attempt and normally ends in the return below. A
                        // followed redirect instead jumps back through continue, after the finally
                        // block has released that attempt's resources.
                        do
                        {
                            Interlocked.Increment(ref this._requestCount);
                            var shouldRepeat = false;
                            HttpContent requestContent = null;
                            HttpRequestMessage httpRequest = null;
                            HttpResponseMessage httpResponse = null;
                            Stream ownedFileUploadStream = null;
                            OperationResult<TResponseEntity> parsedResult = null;

                            InternalWebApiRequestStatus requestStatus = null;
                            try
                            {
                                requestStatus = new InternalWebApiRequestStatus(_configuration.Logger, absoluteUri, requestOptions);
                                await requestStatus.PreparingRequest().ConfigureAwait(false);

                                // Built anew for each attempt because the finally block disposes
                                // each attempt's content and any file stream opened for it.
                                requestContent = PrepareHttpContent(requestOptions, requestStatus, ref fileStreamPosition, out ownedFileUploadStream);
                                httpRequest = await PrepareHttpRequestAsync(absoluteUri, requestContent, requestOptions);
                                // The request message now holds the content and disposes it with
                                // itself, so the local is cleared to avoid a second dispose. If
                                // PrepareHttpRequestAsync throws first, the local is still set and
                                // the finally block releases it.
                                requestContent = null;

                                await requestStatus.StartSendingRequest().ConfigureAwait(false);

                                string rawResponseContent;
                                HttpStatusCode rawResponseStatusCode;
                                Exception encounteredException = null;

                                try
                                {
                                    // ResponseHeadersRead returns once the headers arrive, so a
                                    // file download can be streamed by ExtractRawResponseAsync
                                    // instead of being buffered first.
                                    httpResponse = await _httpClient.SendAsync(httpRequest, HttpCompletionOption.ResponseHeadersRead, requestCancellationToken)
                                                                    .ConfigureAwait(false);
                                    rawResponseStatusCode = httpResponse.StatusCode;
                                    rawResponseContent = await ExtractRawResponseAsync(httpResponse?.Content, requestOptions, requestCancellationToken)
                                                            .ConfigureAwait(false);
                                }
                                catch (OperationCanceledException)
                                {
                                    // Cancellation must not become an error result; it goes to the
                                    // outer handler, which records it and rethrows.
                                    throw;
                                }
                                catch (HttpRequestException requestException) when (requestException.InnerException is WebException webException)
                                {
                                    // A WebException inside the HttpRequestException yields a
                                    // status code: the server's own status if it replied,
                                    // otherwise a mapped value. The exception's message becomes
                                    // the raw text.
                                    encounteredException = webException;
                                    var httpWebResponse = webException.Response as HttpWebResponse;
                                    if (httpWebResponse != null)
                                    {
                                        rawResponseStatusCode = httpWebResponse.StatusCode;
                                    }
                                    else
                                    {
                                        // Connection, DNS, proxy, TLS and timeout failures are
                                        // reported as 404, so ParseResponse yields
                                        // BadAddressInvalidRequestError. Any other status becomes
                                        // 400 and a generic InvalidRequestError.
                                        switch (webException.Status)
                                        {
                                            case WebExceptionStatus.ConnectFailure:
                                            case WebExceptionStatus.ProxyNameResolutionFailure:
                                            case WebExceptionStatus.RequestProhibitedByProxy:
                                            case WebExceptionStatus.SecureChannelFailure:
                                            case WebExceptionStatus.Timeout:
                                            case WebExceptionStatus.TrustFailure:
                                            case WebExceptionStatus.NameResolutionFailure:
                                                rawResponseStatusCode = HttpStatusCode.NotFound;
                                                break;
                                            default:
                                                rawResponseStatusCode = HttpStatusCode.BadRequest;
                                                break;
                                        }

                                    }

                                    rawResponseContent = webException.Message;
                                }
                                catch (HttpRequestException requestException)
                                {
                                    encounteredException = requestException;
                                    rawResponseContent = requestException.GetDetailedInfo();
                                    rawResponseStatusCode = HttpStatusCode.BadRequest;
                                }
                                catch (WebException webException)
                                {
                                    encounteredException = webException;
                                    rawResponseStatusCode = (webException.Response as HttpWebResponse)?.StatusCode ?? HttpStatusCode.BadRequest;
                                    rawResponseContent = webException.Message;
                                }
                                catch (Exception genericException)
                                {
                                    // Also catches JaldaLinDownloadInvalidStreamException from
                                    // ExtractRawResponseAsync, which ParseResponse turns into
                                    // FileDownloadInvalidRequestError. Status 400 is used for
                                    // everything caught here, even if headers had already been
                                    // received.
                                    encounteredException = genericException;
                                    rawResponseContent = genericException.GetDetailedInfo();
                                    rawResponseStatusCode = HttpStatusCode.BadRequest;
                                }

                                // Codes 301 through 307 inclusive count as redirects. If there is
                                // no Location, or it was already visited, the 3xx response falls
                                // through and is parsed like any other non-2xx reply.
                                if (rawResponseStatusCode >= HttpStatusCode.MovedPermanently && rawResponseStatusCode <= HttpStatusCode.TemporaryRedirect)
                                {
                                    if (httpResponse?.Headers.Location != null && visitedUris.Add(httpResponse.Headers.Location))
                                    {
                                        _configuration.Logger?.LogInformation($"Redirection received (http status code: {rawResponseStatusCode}) to '{httpResponse.Headers.Location}' when making a request for '{absoluteUri}'");
                                        // The next pass sends to the new URI, and content, headers
                                        // and signature are rebuilt for it there.
                                        absoluteUri = httpResponse.Headers.Location;
                                        shouldRepeat = true;
                                        
                                        continue;
                                    }
                                }

                                // A non-null encounteredException forces an error result whatever
                                // the body says.
                                parsedResult = ParseResponse<TResponseEntity>(rawResponseContent, rawResponseStatusCode, encounteredException);

                                if (!shouldRepeat)
                                {
                                    if (parsedResult.Success)
                                    {
                                        await requestStatus.CompletedSuccessfully().ConfigureAwait(false);
                                    }
                                    else
                                    {
                                        // Joins the non-empty error messages with newlines for the
                                        // status log; a null Errors array is treated as empty.
                                        var errorText = string.Join(Environment.NewLine, (parsedResult.Errors ?? Array.Empty<Error>()).Select(error => error.Message).Where(errorMessage => !string.IsNullOrEmpty(errorMessage)));
                                        await requestStatus.Failed(errorText, encounteredException).ConfigureAwait(false);
                                    }

                                    // Raised only when a result was produced; exceptions escaping
                                    // this loop skip it.
                                    RequestCompleted(this, new WebApiClientRequestCompletedEventArgs(requestOptions, parsedResult));
                                }

                                encounteredException = null;
                            }
                            catch (OperationCanceledException cancellationException)
                            {
                                if (requestStatus != null)
                                {
                                    await requestStatus.Failed("The request was interrupted", cancellationException).ConfigureAwait(false);
                                }
                                // Rethrowing through ExceptionDispatchInfo keeps the original
                                // stack trace instead of starting a new one here.
                                ExceptionDispatchInfo.Capture(cancellationException).Throw();
                            }
                            catch (Exception genericException)
                            {
                                if (requestStatus != null)
                                {
                                    await requestStatus.Failed("A generic error has occurred", genericException).ConfigureAwait(false);
                                }

                                ExceptionDispatchInfo.Capture(genericException).Throw();
                            }
                            finally
                            {
                                // Runs for every attempt, including the redirect continue, so the
                                // counter and the disposables never carry over into the next pass.
                                Interlocked.Decrement(ref this._requestCount);
                                requestStatus?.Dispose();
                                requestContent?.Dispose();
                                httpRequest?.Dispose();
                                httpResponse?.Dispose();
                                ownedFileUploadStream?.Dispose();
                            }

                            httpRequest = null;
                            requestContent = null;
                            httpResponse = null;
                            ownedFileUploadStream = null;
                            requestStatus = null;

                            // Reached only after the finally block. parsedResult is non-null here,
                            // because every path that leaves it null either throws or continues.
                            return parsedResult;
                        }
                        while (true);
                    },
                    requestCancellationToken)
                    .ConfigureAwait(false);

                return result;
            }
        }

        /// <summary>
        /// Builds the target URI in one of three ways. Example: API version 3.1 and type
        /// CustomerDto with EntityId 42 give the base URL combined with v3/ and then Customer/42/.
        /// A relative override is combined after v3/, and an absolute override is combined with the
        /// base without the version segment.
        /// </summary>
        private Uri GetAbsoluteUri<TRequestEntity>(WebApiClientRequest requestOptions)
            where TRequestEntity : class
        {
            // Only the major version appears, with a trailing slash so the next relative segment
            // is appended after it: version 3.1 gives v3/.
            var versionSuffix = new Uri(string.Format(CultureInfo.InvariantCulture, "v{0}/", _configuration.ApiVersion.Major), UriKind.Relative);
            Uri absoluteUri;
            if (requestOptions.OverridenUri != null)
            {
                if (requestOptions.OverridenUri.IsAbsoluteUri)
                {
                    absoluteUri = _configuration.BaseApiUrl.CombineWith(requestOptions.OverridenUri);
                }
                else
                {
                    absoluteUri = _configuration.BaseApiUrl.CombineWith(versionSuffix).CombineWith(requestOptions.OverridenUri);
                }
            }
            else
            {
                var entityRelativeUrl = this.ResolveEntityRelativeUrl<TRequestEntity>(requestOptions);
                absoluteUri = _configuration.BaseApiUrl.CombineWith(versionSuffix).CombineWith(entityRelativeUrl);
            }

            // For GET the request data moves into the query string and is cleared on the request
            // object, so PrepareHttpContent sends no body and there is no JSON content to sign.
            if (requestOptions.HttpVerb == HttpMethod.Get && requestOptions.RequestData != null)
            {
                absoluteUri = AddContentAsQueryString(absoluteUri, requestOptions.RequestData);
                requestOptions.RequestData = null;
            }
            
            return absoluteUri;
        }

        /// <summary>
        /// Maps TEntity to a relative path. Example: CustomerDto becomes Customer/, or
        /// metadata/Customer/ with the metadata flag, or Customer/42/ with EntityId 42. The
        /// metadata flag wins over the id.
        /// </summary>
        public Uri ResolveEntityRelativeUrl<TEntity>(WebApiClientRequest requestOptions)
        {
            Requires.NotNull(requestOptions, nameof(requestOptions));
            
            var typeName = typeof(TEntity).Name;
            foreach (var suffix in _restEntitySuffixes)
            {
                // Case-insensitive, so CustomerDTO and Customerdto are trimmed too; only the first
                // matching suffix is removed.
                if (typeName.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                {
                    typeName = typeName.Substring(0, typeName.Length - suffix.Length);
                    break;
                }
            }

            typeName += '/';
            if (requestOptions.MetdataRequestOnly)
            {
                typeName = string.Format(CultureInfo.InvariantCulture, "metadata/{0}", typeName);
            }
            else if (requestOptions.EntityId != null)
            {
                // The id is formatted with the invariant culture, so numeric ids do not pick up
                // locale-specific separators.
                typeName = string.Format(CultureInfo.InvariantCulture, "{0}{1}/", typeName, requestOptions.EntityId);
            }

            return new Uri(typeName, UriKind.Relative);
        }

        /// <summary>
        /// Returns the body as text, or null when the response has no content. When
        /// Content-Disposition names a file, it streams the body into a caller-provided stream and
        /// returns a fixed success envelope instead.
        /// </summary>
        private async Task<string> ExtractRawResponseAsync(HttpContent httpResponseContent, WebApiClientRequest requestOptions, CancellationToken cancellationToken)
        {
            if (httpResponseContent == null)
                return null;
            
            // The extended filename* value is preferred over the plain filename.
            var fileToDownloadName = httpResponseContent.Headers?.ContentDisposition?.FileNameStar;
            if (string.IsNullOrEmpty(fileToDownloadName))
            {
                fileToDownloadName = httpResponseContent.Headers?.ContentDisposition?.FileName;
            }

            if (string.IsNullOrEmpty(fileToDownloadName))
            {
                return await httpResponseContent.ReadAsStringAsync();
            }
            
            // Unescaping and then keeping only the file name part drops any directory segments the
            // server sent, so the factory receives a bare name.
            fileToDownloadName = Path.GetFileName(Uri.UnescapeDataString(fileToDownloadName));
            // Content-Length is only a hint and may be null.
            var fileSizeHint = httpResponseContent.Headers?.ContentLength;
            
            Stream streamToWriteDownloadedFile = null;
            if (requestOptions.FileDownloadStreamFactory != null)
            {
                streamToWriteDownloadedFile = requestOptions.FileDownloadStreamFactory(new FileDownloadInfo(fileToDownloadName, fileSizeHint));
            }

            // With no factory, or a factory that returns null, the download cannot proceed.
            // CallAsync catches the exception and turns it into a FileDownloadInvalidRequestError
            // result.
            if (streamToWriteDownloadedFile == null)
            {
                throw new JaldaLinDownloadInvalidStreamException
                {
                    FileNameHint = fileToDownloadName,
                    FileSize = fileSizeHint
                };
            }

            // The target stream is written but not disposed here; it stays with whoever produced
            // it through the factory.
            using (Stream httpResponseStream = await httpResponseContent.ReadAsStreamAsync())
            {
                await httpResponseStream.CopyToAsync(streamToWriteDownloadedFile, bufferSize: 8192, cancellationToken: cancellationToken);
            }

            // A JSON envelope that ParseResponse deserializes into a successful result with null
            // data, since the real body went to the stream.
            return "{\"data\": null, \"metadata\": null, \"errors\": [], \"success\": true}";
        }

        /// <summary>
        /// Builds the request body: JSON for RequestData, or a multipart form holding the JSON part
        /// and the file when an upload is named. A file opened here is returned through
        /// ownedFileUploadStream, so CallAsync disposes it after the attempt.
        /// </summary>
        private HttpContent PrepareHttpContent(WebApiClientRequest requestOptions, InternalWebApiRequestStatus requestStatus, ref long? fileStreamPosition, out Stream ownedFileUploadStream)
        {
            ownedFileUploadStream = null;
            // A string RequestData is sent as-is, and any other object is serialized with the
            // shared settings; both are labelled application/json in UTF-8.
            var dtoContent = requestOptions.RequestData != null ? new StringContent(requestOptions.RequestData is string ? (string) requestOptions.RequestData : JsonConvert.SerializeObject(requestOptions.RequestData, _serializationSettings), Encoding.UTF8, "application/json") : null;
            HttpContent requestContent;
            if (requestOptions.UploadFileName != null)
            {
                Stream fileStream;
                // Without a caller stream, the file at UploadFilePath is opened read-only, with
                // read sharing, for this attempt only.
                if (requestOptions.UploadStream == null)
                {
                    ownedFileUploadStream = File.Open(requestOptions.UploadFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    fileStream = ownedFileUploadStream;
                }
                else
                {
                    fileStream = requestOptions.UploadStream;
                    // The first attempt records the caller stream's position, and redirect repeats
                    // seek back to it so the whole file is sent again. Setting Position needs a
                    // seekable stream.
                    if (fileStreamPosition.HasValue)
                    {
                        fileStream.Position = fileStreamPosition.Value;
                    }
                    else
                    {
                        fileStreamPosition = fileStream.Position;
                    }
                }
                
                var uploadContent = FileUploadPullStreamedContent.Create(requestOptions.UploadFileName, fileStream, requestStatus);
                var formDataContent = new MultipartFormDataContent();
                // API major version 4 and later get named parts, dto and file; older versions get
                // unnamed parts.
                if (_configuration.ApiVersion.Major >= 4)
                {
                    formDataContent.Add(dtoContent, "dto");
                    formDataContent.Add(uploadContent, "file");
                }
                else
                {
                    formDataContent.Add(dtoContent);
                    formDataContent.Add(uploadContent);
                }

                requestContent = formDataContent;
            }
            else
            {
                requestContent = dtoContent;
            }

            return requestContent;
        }

        /// <summary>
        /// Creates the message, sets its headers and, when a secret is configured, signs it.
        /// Caller-supplied headers are applied last, so they can replace any header set above.
        /// </summary>
        private async Task<HttpRequestMessage> PrepareHttpRequestAsync(Uri absoluteUri, HttpContent requestContent, WebApiClientRequest requestOptions)
        {
            var httpRequestMessage = new HttpRequestMessage(requestOptions.HttpVerb, absoluteUri)
            {
                Content = requestContent
            };

            if (requestContent != null)
            {
                // Bodies are sent chunked rather than with a Content-Length.
                httpRequestMessage.Headers.TransferEncodingChunked = true;
            }

            if (requestOptions.PiggybackMetadataInResponseRequested)
            {
                httpRequestMessage.Headers.Add("metadata", "true");
            }

            // no-cache asks caches along the way to revalidate rather than serve a stored reply.
            httpRequestMessage.Headers.CacheControl = new CacheControlHeaderValue
            {
                NoCache = true
            };

            if (_configuration.AuthenticationSecret != null)
            {
                // The token is the password of a NetworkCredential, or else the password the
                // credentials return for this URI with the Bearer scheme. Having neither is a
                // configuration error.
                string bearerAuthToken = (_configuration.Credentials as NetworkCredential)?.Password ?? _configuration.Credentials?.GetCredential(httpRequestMessage.RequestUri, "Bearer")?.Password;
                if (bearerAuthToken == null)
                {
                    throw new InvalidOperationException("The web api client was configured for token authentication but no token was provided.");
                }

                // The signing algorithm is chosen by the API version.
                var hmacAlgorithm = _hmacAlgorithmFactory.For(_configuration.ApiVersion);
                var multipartRequestContent = requestContent as MultipartFormDataContent;
                // The signature covers the host, path, encoded query, verb, a fresh timestamp and
                // the body. For multipart content only the first part, the JSON dto, is read as
                // the body, so the file bytes are not signed.
                var hmacAlgorithmParams = new JaldaLinHmacAlgorithmParameters
                {
                    Secret = _configuration.AuthenticationSecret,
                    Token = bearerAuthToken,
                    Timestamp = hmacAlgorithm.GenerateTimestamp(),
                    RequestHostName = absoluteUri.Host,
                    RequestPath = absoluteUri.AbsolutePath,
                    RequestEncodedQueryString = absoluteUri.Query,
                    RequestVerb = httpRequestMessage.Method.ToString(),
                    RequestBodyMessageStream = multipartRequestContent != null ? await multipartRequestContent.First().ReadAsStreamAsync() : (requestContent != null ? await requestContent.ReadAsStreamAsync() : null)
                };

                // The token travels in Authorization, while the timestamp and signature travel in
                // the two custom headers.
                httpRequestMessage.Headers.Authorization = new AuthenticationHeaderValue("Bearer", bearerAuthToken);
                httpRequestMessage.Headers.Add("JaldaLin-Request-Timestamp", hmacAlgorithmParams.Timestamp);
                // Signing does not observe the call's cancellation token.
                httpRequestMessage.Headers.Add("JaldaLin-Request-Signature", await hmacAlgorithm.GenerateSignatureAsync(hmacAlgorithmParams, CancellationToken.None));
            }

            if (requestOptions.Header != null)
            {
                foreach (var headerItem in requestOptions.Header)
                {
                    // Any existing value is removed first, so a null value simply deletes that
                    // header.
                    httpRequestMessage.Headers.Remove(headerItem.Key);
                    // TryAddWithoutValidation skips format checks but still returns false for
                    // names that belong on the content, such as Content-Type, which raises the
                    // exception below.
                    if (headerItem.Value != null && !httpRequestMessage.Headers.TryAddWithoutValidation(headerItem.Key, headerItem.Value))
                    {
                        throw new InvalidOperationException($"The header key '{headerItem.Key}' could not be updated in the request");
                    }
                }
            }

            return httpRequestMessage;
        }

        /// <summary>
        /// Turns the status, the raw text and any captured exception into an OperationResult
        /// without throwing.
        /// </summary>
        private OperationResult<TResponseEntity> ParseResponse<TResponseEntity>(string rawResponseContent, HttpStatusCode rawResponseStatusCode, Exception encounteredException)
            where TResponseEntity : class
        {
            var requestWasSuccesfull = (int) rawResponseStatusCode >= 200 && (int) rawResponseStatusCode <= 299;
            // Error branch: a captured exception, or a non-2xx status with no body. Example: a
            // connect failure mapped to 404 gives BadAddressInvalidRequestError, and a 401 with an
            // empty body gives NotAuthenticatedSecurityError.
            if (encounteredException != null || (!requestWasSuccesfull && string.IsNullOrEmpty(rawResponseContent)))
            {
                List<Error> errors = new List<Error>();
                var fileDownloadException = encounteredException as JaldaLinDownloadInvalidStreamException;
                if (fileDownloadException != null)
                {
                    errors.Add(new FileDownloadInvalidRequestError
                    {
                        FileSize = fileDownloadException.FileSize,
                        FileNameHint = fileDownloadException.FileNameHint
                    });
                }
                else
                {
                    switch (rawResponseStatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            errors.Add(new NotAuthenticatedSecurityError());
                            break;
                        case HttpStatusCode.Forbidden:
                            errors.Add(new NotAuthorizedSecurityError());
                            break;
                        case HttpStatusCode.NotFound:
                        case HttpStatusCode.Gone:
                            errors.Add(new BadAddressInvalidRequestError());
                            break;
                        case HttpStatusCode.InternalServerError:
                            // For 500 the raw text, which may be an exception's detail string, is
                            // kept in the error.
                            errors.Add(new InternalError(null, rawResponseContent));
                            break;
                        default:
                            errors.Add(new InvalidRequestError("The request failed.", 
                                                               $"HTTP status code: {rawResponseStatusCode}, {System.Environment.NewLine} Response received: {System.Environment.NewLine} {rawResponseContent}"));
                            break;
                    }
                }
                
                var result = new OperationResult<TResponseEntity>
                {
                    Success = false,
                    Errors = errors.ToArray()
                };

                return result;
            }

            // A 2xx status with an empty body is also a failure, since there is no envelope to
            // read.
            if (string.IsNullOrEmpty(rawResponseContent))
            {
                var result = new OperationResult<TResponseEntity>
                {
                    Success = false,
                    Errors = new Error[]
                    {
                        new InternalError(null, $"No valid response was received from the server (HTTP status code: {rawResponseStatusCode})")
                    }
                };

                return result;
            }
            
            OperationResult<TResponseEntity> operationResult;
            try
            {
                // The body must be the OperationResult envelope, and its data is typed through the
                // shared settings.
                operationResult = JsonConvert.DeserializeObject<OperationResult<TResponseEntity>>(rawResponseContent, _serializationSettings);
            }
            catch (Exception deserializationException)
            {
                // Example: a 500 carrying an HTML page fails to deserialize, so the method runs
                // again with that exception as encounteredException. It then takes the error
                // branch and yields an InternalError holding the page. The second call returns
                // from that branch, so the recursion is one level deep.
                if (encounteredException == null && !requestWasSuccesfull)
                {
                    // throw away this (ugly) deserialization exception and try to handle the original error
                    operationResult = this.ParseResponse<TResponseEntity>(rawResponseContent, rawResponseStatusCode, deserializationException);
                }
                else
                {
                    // Reached only for a 2xx body that is not a valid envelope, because a captured
                    // exception already returned above; the error carries both the raw body and
                    // the deserialization detail.
                    operationResult = new OperationResult<TResponseEntity>
                    {
                        Success = false,
                        Errors = new Error[]
                        {
                            new InternalError(null,
                                              $"Unable to deserialize the response: {Environment.NewLine} {rawResponseContent} {Environment.NewLine} {Environment.NewLine} Deserialization error: {Environment.NewLine} {deserializationException.GetDetailedInfo()}")
                        }
                    };
                }
            }

            return operationResult;
        }
        
        /// <summary>
        /// Appends the object's query-string form to any query already on the URI, joining the two
        /// with &amp;.
        /// </summary>
        private Uri AddContentAsQueryString(Uri uri, object content)
        {
            Requires.NotNull(uri, nameof(uri));
            Requires.NotNull(content, nameof(content));

            var uriBuilder = new UriBuilder(uri);
            var queryString = ObjectQueryStringConverter.ToQueryString(content);
            if (uriBuilder.Query.Length > 0)
            {
                queryString = "&" + queryString;
            }

            uriBuilder.Query += queryString;

            return uriBuilder.Uri;
        }
    }
}
