using JaldaLin.Validations;
using WebApiClientRequestStatus = JaldaLin.Application.WebApi.WebApiRequestStatus;

namespace JaldaLin.Application.WebApi.Events
{
    /// <summary>
    /// Represents a progress report for a particular Web API client request.
    /// </summary>
    public class WebApiClientRequestProgressReport
    {
        /// <summary>
        /// progress is stored without a range check, so callers should rely on Status or
        /// IsCompleted rather than on reaching 100. errorMessage defaults to null and is not tied
        /// to the Failed status here.
        /// </summary>
        internal WebApiClientRequestProgressReport(WebApiClientRequest request, WebApiClientRequestStatus status, int progress, string errorMessage = null)
        {
            Requires.NotNull(request, nameof(request));
            Request = request;
            Status = status;
            Progress = progress;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Gets the request.
        /// </summary>
        /// <returns></returns>
        public WebApiClientRequest Request { get; }

        /// <summary>
        /// Gets the completion percentage of the request.
        /// </summary>
        /// <remarks>
        /// The default value is between 0-100, but some dynamically size operations (e.g.: file upload) may
        /// finish before reporting 100%. It is safer to rely exclusively on the <see cref="WebApiClientRequestStatus"/>
        /// by checking if the request has been completed successfully.
        /// <seealso cref="IsCompleted"/>
        /// <seealso cref="WebApiClientRequestStatus"/>
        /// </remarks>
        public int Progress { get; }

        /// <summary>
        /// Gets the status of the <see cref="WebApiClientRequest"/> at the time of the update.
        /// </summary>
        public WebApiClientRequestStatus Status { get; }

        /// <summary>
        /// Gets the error message (when <see cref="Status"/> is <see cref="WebApiClientRequestStatus.Failed"/> the error message.
        /// </summary>
        public string ErrorMessage { get; }

        /// <summary>
        /// Gets whether the request is complete; either successfully or it failed.
        /// </summary>
        public bool IsCompleted => Status == WebApiClientRequestStatus.CompletedSuccessfully || Status == WebApiClientRequestStatus.Failed;
    }
}
