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
    /// Represents a helper class used to create new API requests to be issued to the JaldaLin API.
    /// </summary>
    public class WebApiClientRequestBuilder
    {
        /// <summary>
        /// The builder owns one request and changes it in place. Every method returns this so calls
        /// chain, and the last call for a given setting wins.
        /// </summary>
        private readonly WebApiClientRequest _request;

        /// <summary>
        /// requestData may be null; it becomes the initial RequestData of the request.
        /// </summary>
        internal WebApiClientRequestBuilder(object requestData = null)
        {
            _request = new WebApiClientRequest(requestData);
        }

        /// <summary>
        /// Gets the <see cref="WebApiClientRequest"/> being built.
        /// </summary>
        internal WebApiClientRequest Request { get { return _request; } }

        /// <summary>
        /// Sets up this request for a particular JaldaLin entity id, for methods that require it.
        /// </summary>
        /// <typeparam name="TEntityId"></typeparam>
        /// <param name="id"></param>
        /// <returns></returns>
        public WebApiClientRequestBuilder ForId<TEntityId>(TEntityId id)
        {
            // The id is stored as object, so a value type id such as 42 is boxed; null is
            // accepted.
            _request.EntityId = id;
            return this;
        }

        /// <summary>
        /// Sets up the file stream factory for handling file downloads.
        /// </summary>
        /// <remarks>
        /// If this method is not called, downloading a file may result in an unhandled exception.
        /// </remarks>
        /// <param name="fileDownloadStreamFactory"></param>
        /// <returns></returns>
        public WebApiClientRequestBuilder UseFileDownloadStreamFactory(Func<FileDownloadInfo, Stream> fileDownloadStreamFactory)
        {
            Requires.NotNull(fileDownloadStreamFactory, nameof(fileDownloadStreamFactory));
            // Only one factory is kept; a later call replaces the earlier one.
            _request.FileDownloadStreamFactory = fileDownloadStreamFactory;
            return this;
        }

        /// <summary>
		/// Overrides the default Uri by the provided one.
		/// </summary>
		/// <param name="overridenUri"></param>
		/// <returns></returns>
        public WebApiClientRequestBuilder OverrideUri(Uri overridenUri)
        {
            // A null argument is accepted and clears any earlier override.
            _request.OverridenUri = overridenUri;
            return this;
        }

        /// <summary>
		/// Overrides the query data associated with the request.
		/// </summary>
		/// <param name="queryData"></param>
		/// <returns></returns>
        public WebApiClientRequestBuilder WithQuery(object queryData)
        {
            // Unlike the constructor, null is rejected here, so data can be replaced but not
            // cleared.
            Requires.NotNull(queryData, nameof(queryData));
            _request.RequestData = queryData;
            return this;
        }

        /// <summary>
        /// Adds a new header to the request.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public WebApiClientRequestBuilder WithHeader(string key, string value)
        {
            Requires.NotNullOrWhiteSpace(key, nameof(key));
            // The dictionary is created on first use, so Header stays null for requests without
            // headers and readers must handle that.
            if (_request.Header == null)
                _request.Header = new Dictionary<string, IList<string>>();

            // A repeated key appends instead of replacing: WithHeader("A", "1").WithHeader("A",
            // "2") yields A -> ["1", "2"]. The default string comparer is case-sensitive, so "a"
            // and "A" become separate entries.
            if (!_request.Header.TryGetValue(key, out var headerValues))
            {
                headerValues = new List<string>();
                _request.Header[key] = headerValues;
            }

            // value is not checked, so null is stored in the list as given.
            headerValues.Add(value);
            return this;
        }

        /// <summary>
        /// Overrides the current request <see cref="CancellationToken"/>.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public WebApiClientRequestBuilder WithCancellationToken(CancellationToken cancellationToken)
        {
            _request.CancellationToken = cancellationToken;
            return this;
        }

        /// <summary>
        /// Allows the API client caller to receive progress status updates, whenever the API client updates the
        /// progress, for example, while uploading or downloading files.
        /// </summary>
        /// <param name="progressUpdateCallback"></param>
        /// <returns></returns>
        public WebApiClientRequestBuilder WithProgressUpdate(Func<WebApiClientRequestProgressReport, Task> progressUpdateCallback)
        {
            Requires.NotNull(progressUpdateCallback, nameof(progressUpdateCallback));
            // Only one callback is kept; a later call replaces the earlier one.
            _request.ProgressUpdate = progressUpdateCallback;
            return this;
        }

        /// <summary>
        /// Controls whether metadata is to be sent in response to any API method by piggybacking the
        /// request as an X-Metadata header.
        /// </summary>
        /// <remarks>
        /// When set to <c>false</c> it is possible for the server to trim metadata headers from responses that are too large.
        /// </remarks>
        public WebApiClientRequestBuilder PiggybackMetadataInResponse(bool piggyback = true)
        {
            // Passing false turns off an earlier request for piggybacked metadata.
            _request.PiggybackMetadataInResponseRequested = piggyback;
            return this;
        }

        /// <summary>
        /// Sets up the request with file upload data.
        /// </summary>
        /// <returns></returns>
        public WebApiClientRequestBuilder WithFileUpload(string filePath, string overrideFileName = null)
        {
            // Only an existing stream blocks this overload; a second call replaces the earlier
            // path and name.
            Requires.ValidState(_request.UploadStream == null, "A stream was already set up for uploading");
            Requires.NotNullOrEmpty(filePath, nameof(filePath));
            Requires.FileExists(filePath, nameof(filePath));
            // Path.GetFileName returns an empty string for a path ending in a separator, so
            // "docs\" is rejected while "docs\report.pdf" passes.
            Requires.Argument(overrideFileName == null || !string.IsNullOrEmpty(Path.GetFileName(overrideFileName)), nameof(overrideFileName), "Invalid file name override provided for upload");

            _request.UploadFilePath = filePath;
            // Only the name part is kept, e.g. an override of "C:\tmp\a.txt" is sent as "a.txt".
            _request.UploadFileName = overrideFileName == null ? Path.GetFileName(filePath) : Path.GetFileName(overrideFileName);
            return this;
        }

        /// <summary>
        /// Sets up the request with file upload data.
        /// </summary>
        /// <returns></returns>
        public WebApiClientRequestBuilder WithFileUpload(Stream stream, string fileName)
        {
            Requires.ValidState(_request.UploadStream == null, "A stream was already set up for uploading");
            Requires.ValidState(_request.UploadFilePath == null, "A file was already set up for uploading");
            // Checks the name part rather than the whole string, so "C:\tmp\" is rejected; null
            // also fails, since Path.GetFileName(null) returns null. The name is checked before
            // the stream, so a bad name is reported first.
            Requires.NotNullOrEmpty(Path.GetFileName(fileName), nameof(fileName));
            Requires.NotNull(stream, nameof(stream));

            // The caller's stream is stored by reference; it is neither read nor disposed here.
            _request.UploadStream = stream;
            _request.UploadFileName = Path.GetFileName(fileName);
            return this;
        }

        /// <summary>
        /// Overrides the HTTP verb used with this request.
        /// </summary>
        /// <returns></returns>
        internal WebApiClientRequestBuilder WithVerb(HttpMethod httpVerb)
        {
            // Internal, so only this assembly chooses the verb; null is accepted.
            _request.HttpVerb = httpVerb;
            return this;
        }

        /// <summary>
        /// Controls whether this request is for metadata only.
        /// </summary>
        /// <returns></returns>
        internal WebApiClientRequestBuilder MetdataRequestedOnly(bool metadataRequestOnly = true)
        {
            _request.MetdataRequestOnly = metadataRequestOnly;
            return this;
        }
    }
}
