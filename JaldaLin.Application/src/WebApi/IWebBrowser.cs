using System;
using System.Net;
using System.Threading.Tasks;

namespace JaldaLin.Application.WebApi
{
    /// <summary>
    /// A web browser service that is capable of interactive authentication against a network resource.
    /// </summary>
    public interface IWebBrowser : IDisposable
    {
        /// <summary>
        /// Performs user interactive authentication against an authentication end point.
        /// </summary>
        /// <param name="cookieContainer">the <see cref="CookieContainer"/> to pull the authentication cookie from.</param>
        /// <param name="authenticationCookieName">the authentication cookie name to check for to indicate authentication
        /// success.</param>
        /// <param name="authenticationCookieUrl">the url used to push or pull the authentication cookie to and from
        /// the cookie container.</param>
        /// <param name="interactiveLoginUrl">an end point to redirect the user browser to, if hte authentication cookie
        /// isn't found in the cookie container specified.</param>
        /// <param name="allowUserInteraction">User interaction required indicator. If this is false
        /// we will disable all UIs. Typically, this would be false if user interaction is not allowed.
        /// This is a best effort, we might still show UI to the user, for example if the authentication module
        /// requires UI even after explicit authentication requested, or similarly if the IE session is not logged,
        /// etc.</param>
        /// <returns>a boolean indicating whether the authentication has succeeded.</returns>
        /// <remarks>
        /// The URLs and names of the cookies to check upon are service specific and governing the underlying technology
        /// that's being used to secure communications between a <see cref="JaldaLin.Application.WebApi.ApiClient{TWebApi, TFeature, TAuthenticated, TMetadata}"/> instance and the web service endpoint it uses
        /// to communicate with downstream back-end web services.
        /// </remarks>
        Task<bool> AuthenticateAsync(
            CookieContainer cookieContainer,
            string authenticationCookieName,
            string authenticationCookieUrl,
            string interactiveLoginUrl,
            bool allowUserInteraction);
    }
}
