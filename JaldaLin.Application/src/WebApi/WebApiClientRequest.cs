using JaldaLin.Application.WebApi.Events;
using JaldaLin.Validations;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin.Application.WebApi
{
    /// <summary>
    /// Represents a Web API request to be made using a <see cref="WebApiClient"/>.
    /// </summary>
    public class WebApiClientRequest
    {
        /// <summary>
        /// Internal so instances are only produced by WebApiClientRequestBuilder, which fills the
        /// remaining properties. Because every setter is internal, code outside this assembly can
        /// only read them. Header stays null until the first header is added. HttpVerb, EntityId,
        /// OverridenUri and the upload properties stay null until they are set. The builder rejects
        /// a stream upload once a stream or a file path is already set up.
        /// </summary>
        internal WebApiClientRequest(object requestData = null)
        {
            // May be null here, but WithQuery can later replace it only with a non-null value.
            RequestData = requestData;
            // Unless WithCancellationToken is called, the request carries CancellationToken.None
            // and cannot be cancelled through its token.
            CancellationToken = CancellationToken.None;
        }

        /// <summary>
        /// Gets or sets the request headers to send.
        /// </summary>
        /// <returns></returns>
        public IDictionary<string, IList<string>> Header { get; internal set; }

        /// <summary>
        /// Gets or sets the HTTP verb to use when issuing the request.
        /// </summary>
        /// <returns></returns>
        public HttpMethod HttpVerb { get; internal set; }

        /// <summary>
        /// Gets the entity id.
        /// </summary>
        /// <returns></returns>
        public object EntityId { get; internal set; }

        /// <summary>
        /// Gets an optional override URI to use for the request.
        /// </summary>
        /// <remarks>
        /// Use this only if you really need to override the default API endpoint URI; prefer associating an
        /// API verb with a request constant in a separate class and power all different requests using the same
        /// <see cref="WebApiClient{TInterface}" /> instance.
        /// </remarks>
        public Uri OverridenUri { get; internal set; }

        /// <summary>
        /// Gets the data stream to upload.
        /// </summary>
        /// <remarks>
        /// Only available when files are being uploaded.
        /// </remarks>
        public Stream UploadStream { get; internal set; }

        /// <summary>
        /// Gets the name of the uploaded file.
        /// </summary>
        /// <remarks>
        /// Only available when files are being uploaded.
        /// </remarks>
        public string UploadFileName { get; internal set; }

        /// <summary>
        /// Gets the path of the uploaded file.
        /// </summary>
        /// <remarks>
        /// Only available when files are being uploaded.
        /// </remarks>
        public string UploadFilePath { get; internal set; }

        /// <summary>
        /// Then <see cref="System.Threading.CancellationToken" /> associated with the request.
        /// </summary>
        /// <returns></returns>
        public CancellationToken CancellationToken { get; internal set; }

        /// <summary>
        /// Returns whether only the entity's meta-data (e.g.: ETag) request was requested.
        /// </summary>
        /// <remarks>
        /// <see cref="EntityId"/> must be defined.
        /// </remarks>
        public bool MetdataRequestOnly { get; internal set; }


        /// <summary>
        /// Gets whether metadata is requested to be sent along with the response.
        /// </summary>
        public bool PiggybackMetadataInResponseRequested { get; internal set; }

        /// <summary>
        /// Returns the request data associated with this request.
        /// </summary>
        public object RequestData { get; internal set; }

        /// <summary>
        /// Gets the file download stream factory to be used by the <see cref="WebApiClient{TInterface}" /> when
        /// downloading files from the Web API server.
        /// </summary>
        internal Func<FileDownloadInfo, Stream> FileDownloadStreamFactory { get; set; }

        /// <summary>
        /// Gets the event handler called when a progress update for this request is available.
        /// </summary>
        internal Func<WebApiClientRequestProgressReport, Task> ProgressUpdate { get; set; }
    }
}
