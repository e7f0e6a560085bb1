using System;

namespace JaldaLin.Application.WebApi
{
    /// <summary>
    /// A <see cref="WebApiRequestProgressReport"/> instance is supplied back for a given Web Api Request to potentially inform an end
    /// user of step by step progress.
    /// </summary>
    /// <remarks>
    /// For long lived web api requests normally driven by an end user from a UI, it is important to provide acceptable feedback
    /// to the user, this class allows the consumer of service's to label a stage in the process for a given communication with
    /// a remote web service.
    /// </remarks>
    public class WebApiRequestProgressReport
    {
        /// <summary>
        /// Progress is stored as given, with no clamping to 0..100. ErrorMessage is optional and is
        /// expected alongside the Failed status.
        /// </summary>
        public WebApiRequestProgressReport(WebApiRequestStatus status, int progress, string errorMessage = null)
        {
            Status = status;
            Progress = progress;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Indicates the step the Web API process is currently going through internally.
        /// </summary>
        public WebApiRequestStatus Status { get; }

        /// <summary>
        /// A percentage figure indicating incremental progress as data is processed through the Web API to the user.
        /// </summary>
        public int Progress { get; }

        /// <summary>
        /// A value indicating whether the Web Api Request has completed or not.
        /// </summary>
        public bool IsCompleted => (Status == WebApiRequestStatus.CompletedSuccessfully) || (Status == WebApiRequestStatus.Failed);

        /// <summary>
        /// A textual description of the reason why a Web API request could not complete as planned, typically paired with
        /// a <see cref="WebApiRequestStatus.Failed"/> instance of <see cref="Status"/>.
        /// </summary>
        public string ErrorMessage { get; }
    }

    /// <summary>
    /// Indicates the state a <see cref="ApiClient"/> instance is currenly in for a given Web API <see cref="Request"/>.
    /// </summary>
    public enum WebApiRequestStatus
    {
        /// <summary>
        /// Indicates a web api request has started its processing.
        /// </summary>
        PreparingRequest,

        /// <summary>
        /// Indicates the request is being authenticated by the web service.
        /// </summary>
        Authenticating,

        /// <summary>
        /// Indicate the web service communication is actively taking place.
        /// </summary>
        SendingRequest,

        /// <summary>
        /// Indicates the current web service request has completed with failure
        /// to process normally.
        /// </summary>
        /// <remarks>
        /// The <see cref="WebApiRequestProgressReport.ErrorMessage"/> will be set whenever this status has been set
        /// in the <see cref="WebApiRequestProgressReport"/> class.
        /// </remarks>
        Failed,

        /// <summary>
        /// Indicates the web service request has completed succesfully.
        /// </summary>
        CompletedSuccessfully

    }
}
