using JaldaLin.Validations;
using System;

namespace JaldaLin.Application.WebApi.Events
{
    /// <summary>
    /// Raised when a new request is created by the <see cref="WebApiClient{TInterface}"/>.
    /// </summary>
    public class WebApiClientRequestCreatedEventArgs : EventArgs
    {
        /// <summary>
        /// Created only inside this assembly; a null request is rejected.
        /// </summary>
        internal WebApiClientRequestCreatedEventArgs(WebApiClientRequest request)
        {
            Requires.NotNull(request, nameof(request));
            Request = request;
        }

        /// <summary>
        /// Gets the request.
        /// </summary>
        public WebApiClientRequest Request { get; }
    }
}
