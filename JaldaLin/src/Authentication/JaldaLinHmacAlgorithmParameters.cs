#region Using Directives

using System.IO;

#endregion

namespace JaldaLin.Authentication
{
    /// <summary>
    /// A parameter type for the JaldaLinHmac algorithm. Small changes can be made from version to version.
    /// </summary>
    public class JaldaLinHmacAlgorithmParameters
    {
        /// <summary>
        /// The client's private key.
        /// </summary>
        /// <value>
        /// The secret.
        /// </value>
        public string? Secret { get; set; }

        /// <summary>
        /// The token (value of the {@c Authorization} header without the signature).
        /// </summary>
        /// <value>
        /// The token.
        /// </value>
        public string? Token { get; set; }

        /// <summary>
        /// Gets or sets the UTC timestamp for this request.
        /// </summary>
        /// <value>
        /// The timestamp.
        /// </value>
        public string? Timestamp { get; set; }

        /// <summary>
        /// Gets or sets the name of the request host.
        /// </summary>
        /// <value>
        /// Name of the request host.
        /// </value>
        public string? RequestHostName { get; set; }

        /// <summary>
        /// Gets or sets the request path.
        /// </summary>
        /// <value>
        /// The request path.
        /// </value>
        public string? RequestPath { get; set; }

        /// <summary>
        /// Gets or sets the request verb.
        /// </summary>
        /// <value>
        /// The request verb.
        /// </value>
        public string? RequestVerb { get; set; }

        /// <summary>
        /// Gets or sets the request encoded query string.
        /// </summary>
        /// <value>
        /// The request encoded query string.
        /// </value>
        public string? RequestEncodedQueryString { get; set; }

        /// <summary>
        /// Gets or sets the request body message stream.
        /// </summary>
        /// <value>
        /// The request body message stream.
        /// </value>
        public Stream? RequestBodyMessageStream { get; set; }
    }
}
