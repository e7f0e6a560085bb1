using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using JaldaLin.Validations;

namespace JaldaLin.Application.WebApi
{
    /// <summary>
    /// Represents a Web Api Request.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This request allows to customize the underlying HTTP request by assigning the following properties:
    /// Cancellation Token, Operation Verb, progress update callback, timeout, entity identifier, upload content.
    /// </para>
    /// 
    /// <para>
    /// The <see cref="Request"/> class implements its own state machine, and  as such, properties marked as
    /// 'internal' above, have special meaning when an <see cref="ApiClient{TController, TFeature, TAuthenticated, TMetadata}"/> class
    /// is about to execute an operation.
    /// </para>
    /// 
    /// <para>
    /// In addition, subtle behaviours can be added to a given <see cref="Request"/> via the <see cref="RequestExtensions"/> helper
    /// class, that allows to chain multiple operations in a single instruction and provide stronger compile-time checkings.  
    /// </para>
    /// </remarks>
    public class Request
    {
        #region Internal properties

        /// <summary>
        /// These properties are set only through RequestExtensions, and each fluent call changes
        /// this instance and returns it rather than returning a copy.
        /// </summary>
        internal bool ForceAuthentication { get; set; }
        internal HttpMethod HttpVerb { get; set; }
        internal object EntityId { get; set; }
        internal Stream UploadStream { get; set; }
        internal string UploadFileName { get; set; }
        internal string UploadFilePath { get; set; }
        internal CancellationToken CancellationToken { get; set; }
        internal Func<WebApiRequestProgressReport, System.Threading.Tasks.Task> ProgressUpdate { get; set; }
        internal bool MetdataRequestOnly { get; set; }
        internal bool PiggybackMetadataInResponse { get; set; }
        internal object RequestData { get; set; }
        internal bool CallEventHandlers { get; set; }
        internal bool TrapAuthenticationErrors { get; set; }
        #endregion

        #region Construction

        /// <summary>
        /// By default event handlers run, authentication errors are trapped, and the request cannot
        /// be cancelled; InternalCall turns the first two off.
        /// </summary>
        internal Request(object requestData = null)
        {
            RequestData = requestData;
            CallEventHandlers = true;
            TrapAuthenticationErrors = true;
            CancellationToken = CancellationToken.None;
        }


        #endregion

        #region API

        /// <summary>
        /// A shallow copy. The upload stream, the callback and the request data are shared with the
        /// original, so a stream read through one request is consumed for both.
        /// </summary>
        internal Request Clone()
        {
            return new Request
            {
                ForceAuthentication = ForceAuthentication,
                CancellationToken = CancellationToken,
                UploadFilePath = UploadFilePath,
                ProgressUpdate = ProgressUpdate,
                RequestData = RequestData,
                HttpVerb = HttpVerb,
                EntityId = EntityId,
                TrapAuthenticationErrors = TrapAuthenticationErrors,
                CallEventHandlers = CallEventHandlers,
                PiggybackMetadataInResponse = PiggybackMetadataInResponse,
                MetdataRequestOnly = MetdataRequestOnly,
                UploadFileName = UploadFileName,
                UploadStream = UploadStream
            };
        }

        #endregion
    }

    /// <summary>
    /// Provides extension methods for the <see cref="Request"/> class.
    /// </summary>
    public static class RequestExtensions
    {
        #region API

        /// <summary>
        /// Sets a cancellation token to a Web API <see cref="Request"/>.
        /// </summary>
        /// <param name="request">the <see cref="Request"/> instance.</param>
        /// <param name="cancellationToken">an instance of the <see cref="CancellationToken"/> class.</param>
        /// <returns>an instance of the <see cref="Request"/> class.</returns>
        /// <remarks>The next operation (GET, PUT, POST, PATCH, etc) will use this cancellation token to allow the operation to be cancelled mid call.</remarks>
        public static Request WithCancellationToken(this Request request, CancellationToken cancellationToken)
        {
            request.CancellationToken = cancellationToken;

            return request;
        }

        /// <summary>
        /// Provides a progress feedback callback function that will be invoked during prolonged Web API calls.
        /// </summary>
        /// <param name="request">the <see cref="Request"/> uinstance.</param>
        /// <param name="progressUpdateCallback">a callback method with signature <see cref="WebApiRequestProgressReport"/></param>
        /// <returns>an instance of the <see cref="Request"/> class.</returns>
        /// <remarks>
        /// <para>
        /// A <paramref name="progressUpdateCallback"/> method is an asynchronous (task based) function that while being
        /// called will not block the caller's thread, to allow the service caller to potentially show a progress animation
        /// while the underlying web api request is in progress. If the service caller requires cancellation capabilities,
        /// provide a <see cref="CancellationToken"/> reference via the <see cref="RequestExtensions.WithCancellationToken"/>
        /// method.
        /// </para>
        /// <para>
        /// This progress update method is typically used to provide visual feedback back to the UI layers while 
        /// authentication to the downstream web service provider is taking place, or a non-trivial request is in progress.
        /// This is particularly relevant for requests that involve transferring large amounts of data over the wire via
        /// the <see cref="RequestExtensions.WithFileUpload(Request, Stream, string)"/> method.
        /// </para>
        /// </remarks>
        public static Request WithProgressUpdate(this Request request,
            Func<WebApiRequestProgressReport, System.Threading.Tasks.Task> progressUpdateCallback)
        {
            Requires.NotNull(progressUpdateCallback, "progressUpdateCallback");

            request.ProgressUpdate = progressUpdateCallback;

            return request;
        }

        /// <summary>
        /// Causes metadata to be serlialized inn-band as part of the response, meaning there's no need for the client to fetch
        /// the Api's metadata separately, making the initial call slightly slower, but nevertheless faster than doing a
        /// separate metadata fetch operation.
        /// </summary>
        /// <param name="request">the <see cref="Request"/> instance.</param>
        /// <returns>an instance of the <see cref="Request"/> class.</returns>
        /// <remarks>
        /// Piggybacking metadata overrides any default decision the underlying framework may have taken to fetch or not metadata
        /// automatically at the inception of the communication between the client and the web service provider, whether automatic
        /// metadata fetch has been performed, or deferred for whenever the client attempts using an operation that requires
        /// some logics around polymorphism or its hierarchy to be executed.
        /// </remarks>
        public static Request PiggybackMetadataInResponse(this Request request)
        {
            request.PiggybackMetadataInResponse = true;

            return request;
        }

        /// <summary>
        /// Causes supplied file contents to be uploaded to the remote host, with special behaviour for large file upload,
        /// these are buffered into multitple segments transferred to the remote host by the underlying web api client 
        /// framework, with support for cancellation and progress feedback.
        /// </summary>
        /// <param name="request">the <see cref="Request"/> instance.</param>
        /// <param name="filePath">the fully qualified path to the local file to be uploaded.</param>
        /// <param name="overrideFileName">if present, indicates an alternate name to supply upstream, so the service provider
        /// can potentially correctly infer the original file type, but allows both the fully qualified path and regular
        /// file name to be sent upstream.</param>
        /// <returns>an instance of the <see cref="Request"/> class.</returns>
        /// <remarks>Only one file upload operation is allowed for one particular request to the service.</remarks>
        public static Request WithFileUpload(this Request request, string filePath, string overrideFileName = null)
        {
            // Only one upload source is allowed. This overload checks only for an existing stream,
            // so calling it twice replaces the earlier path.
            Requires.ValidState(request.UploadStream == null, "A stream was already set up for uploading");
            Requires.NotNullOrEmpty(filePath, "filePath");
            Requires.FileExists(filePath, "filePath");
            // An override such as "dir/" has no file-name part and is rejected. Only the name part
            // of the override is sent, for example "C:\x\report.pdf" becomes "report.pdf".
            Requires.Argument(
                overrideFileName == null || !String.IsNullOrEmpty(Path.GetFileName(overrideFileName)),
                "overrideFileName",
                "Invalid file name override provided for upload");

            request.UploadFilePath = filePath;
            request.UploadFileName = overrideFileName == null ? Path.GetFileName(filePath) : Path.GetFileName(overrideFileName);

            return request;
        }

        /// <summary>
        /// Causes supplied file contents to be uploaded to the remote host, with special behaviour for large file upload,
        /// these are buffered into multitple segments transferred to the remote host by the underlying web api client 
        /// framework, with support for cancellation and progress feedback.
        /// </summary>
        /// <param name="request">the <see cref="Request"/> instance.</param>
        /// <param name="stream">the stream  containing the contents of the file to be uploaded.</param>
        /// <param name="fileName">the full path to the original file name, using the file name portion to send upstream, so the 
        /// the service provider can potentially correctly infer the original file type.</param>
        /// <returns>an instance of the <see cref="Request"/> class.</returns>
        /// <remarks>Only one file upload operation is allowed for one particular request to the service.</remarks>
        public static Request WithFileUpload(this Request request, Stream stream, string fileName)
        {
            Requires.ValidState(request.UploadStream == null, "A stream was already set up for uploading");
            // This overload rejects both an existing stream and an existing file path, so a
            // request never ends up carrying both.
            Requires.ValidState(request.UploadFilePath == null, "A file was already set up for uploading");
            // Only the name portion is checked and kept, so "C:\a\b.txt" stores "b.txt". A path
            // that ends in a separator fails this check.
            Requires.NotNullOrEmpty(Path.GetFileName(fileName), "fileName");
            Requires.NotNull(stream, "stream");

            request.UploadStream = stream;
            request.UploadFileName = Path.GetFileName(fileName);

            return request;
        }

        #endregion

        #region Internal API

        internal static Request WithVerb(this Request request, HttpMethod httpVerb)
        {
            request.HttpVerb = httpVerb;

            return request;
        }

        /// <summary>
        /// Used for calls the client makes for its own purposes. Handlers are skipped and
        /// authentication errors propagate to the caller instead of being trapped.
        /// </summary>
        internal static Request InternalCall(this Request request)
        {
            request.CallEventHandlers = false;
            request.TrapAuthenticationErrors = false;

            return request;
        }

        internal static Request MetdataRequestedOnly(this Request request)
        {
            request.MetdataRequestOnly = true;

            return request;
        }

        internal static Request ForceAuthentication(this Request request)
        {
            request.ForceAuthentication = true;

            return request;
        }

        public static Request ForId<TEntityId>(this Request request, TEntityId id)
        {
            // A default id, such as 0, Guid.Empty or null, is rejected, so an entity request
            // always names a real entity.
            Requires.NotDefault(id, "id");

            request.EntityId = id;

            return request;
        }

        #endregion
    }

}
