using JaldaLin.Validations;
using JaldaLin.Validations.Metadata;
using System;

namespace JaldaLin.Application.WebApi.Events
{
    /// <summary>
    /// Raised when a WebApi client request is completed.
    /// </summary>
    public class WebApiClientRequestCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// Only this assembly raises the event. request is required, while operationResult is
        /// stored as given and may be null.
        /// </summary>
        internal WebApiClientRequestCompletedEventArgs(WebApiClientRequest request, OperationResult operationResult)
        {
            Requires.NotNull(request, nameof(request));
            Request = request;
            OperationResult = operationResult;
        }

        /// <summary>
        /// Gets the request.
        /// </summary>
        public WebApiClientRequest Request { get; }

        /// <summary>
        /// Gets the operation result when the request is completed.
        /// </summary>
        public OperationResult OperationResult { get; }
    }
}
