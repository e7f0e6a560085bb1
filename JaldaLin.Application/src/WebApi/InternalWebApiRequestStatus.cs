using System;
using System.Threading.Tasks;
using JaldaLin.Application.WebApi.Events;
using Microsoft.Extensions.Logging;

namespace JaldaLin.Application.WebApi
{
    /// <summary>
    /// Tracks one HTTP attempt of a <see cref="WebApiClient"/> request: logs each stage and hands
    /// a <see cref="WebApiClientRequestProgressReport"/> to the request's progress callback.
    /// </summary>
    internal class InternalWebApiRequestStatus : IDisposable
    {
        private readonly ILogger _logger;
        private readonly Uri _absoluteUri;
        private readonly WebApiClientRequest _request;
        private volatile bool _isDisposed;
        private int _lastUploadProgress = -1;

        /// <summary>
        /// The logger may be null; then nothing is logged.
        /// </summary>
        public InternalWebApiRequestStatus(ILogger logger, Uri absoluteUri, WebApiClientRequest request)
        {
            _logger = logger;
            _absoluteUri = absoluteUri;
            _request = request;
        }

        /// <summary>
        /// The request is being prepared (0%).
        /// </summary>
        public Task PreparingRequest()
        {
            _logger?.LogDebug($"Preparing a {_request.HttpVerb} request to '{_absoluteUri}'");
            return ReportAsync(WebApiRequestStatus.PreparingRequest, 0);
        }

        /// <summary>
        /// The request is being sent (0%, then upload progress).
        /// </summary>
        public Task StartSendingRequest()
        {
            _logger?.LogDebug($"Sending a {_request.HttpVerb} request to '{_absoluteUri}'");
            return ReportAsync(WebApiRequestStatus.SendingRequest, 0);
        }

        /// <summary>
        /// Upload progress of the request body, as a percentage of the known length; reported
        /// only when the percentage changes.
        /// </summary>
        public Task UploadProgress(long bytesSent, long? totalBytes)
        {
            var progress = totalBytes > 0 ? (int)Math.Min(100, bytesSent * 100 / totalBytes.Value) : 0;
            if (progress == _lastUploadProgress)
                return Task.CompletedTask;

            _lastUploadProgress = progress;
            return ReportAsync(WebApiRequestStatus.SendingRequest, progress);
        }

        /// <summary>
        /// The request completed successfully (100%).
        /// </summary>
        public Task CompletedSuccessfully()
        {
            _logger?.LogDebug($"The request to '{_absoluteUri}' completed successfully");
            return ReportAsync(WebApiRequestStatus.CompletedSuccessfully, 100);
        }

        /// <summary>
        /// The request failed (100%), with the error text and the exception, if any.
        /// </summary>
        public Task Failed(string errorMessage, Exception exception)
        {
            _logger?.LogWarning(exception, $"The request to '{_absoluteUri}' failed: {errorMessage}");
            return ReportAsync(WebApiRequestStatus.Failed, 100, errorMessage);
        }

        /// <summary>
        /// Stops further reports, e.g. from an upload still being read after the attempt ended.
        /// </summary>
        public void Dispose()
        {
            _isDisposed = true;
        }

        private Task ReportAsync(WebApiRequestStatus status, int progress, string errorMessage = null)
        {
            var progressUpdate = _request.ProgressUpdate;
            if (_isDisposed || progressUpdate == null)
                return Task.CompletedTask;

            return progressUpdate(new WebApiClientRequestProgressReport(_request, status, progress, errorMessage));
        }
    }
}
