using System;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using JaldaLin.Validations;

namespace JaldaLin.Extensions
{
    /// <summary>
    /// Extension methods related to Uri class.
    /// </summary>
    public static class UriExtensions
    {
        private static readonly NameValueCollection _emptyNameValueCollection = new NameValueCollection();

        /// <summary>
        /// Combines the baseUri with base or relative uri.
        /// Inspired by the accepted answer of http://stackoverflow.com/questions/10961134/c-sharp-absolute-to-relative-uri-without-including-filename
        /// Great benefit of this implementation is that this also includes the QueryString if some are available as a part of the uri.
        /// </summary>
        /// <param name="baseUri">The base Uri</param>
        /// <param name="baseOrRelativeUri">The base or relative uri.</param>
        /// <returns></returns>
        public static Uri CombineWith(this Uri baseUri, Uri baseOrRelativeUri)
        {
            Requires.NotNull(baseUri, nameof(baseUri));
            Requires.NotNull(baseOrRelativeUri, nameof(baseOrRelativeUri));

            // A trailing slash is added first; without it, new Uri(base, relative) would replace
            // the last path segment instead of adding to it.
            baseUri = EnsureCorrectFormat(baseUri);
            baseOrRelativeUri = EnsureCorrectFormat(baseOrRelativeUri);

            // handle query string separately
            // because Uri's constructor
            //
            // public Uri(Uri baseUri, Uri relativeUri);
            //
            // simply ignores the query string part of the relativeUri
            var queryParameters = (baseOrRelativeUri.IsAbsoluteUri)
                ? HttpUtility.ParseQueryString(baseOrRelativeUri.Query)
                : (baseUri.IsAbsoluteUri)
                    ? HttpUtility.ParseQueryString(baseUri.Query)
                    : _emptyNameValueCollection;

            // Two relative URIs are joined as text, and an absolute second URI on a relative base
            // is used as it is.
            var result = baseUri.IsAbsoluteUri
                ? new Uri(baseUri, baseOrRelativeUri)
                : !baseOrRelativeUri.IsAbsoluteUri
                    ? new Uri(string.Format("{0}{1}", baseUri, baseOrRelativeUri), UriKind.Relative)
                    : baseOrRelativeUri;

            // This compares references, so an empty parsed query still passes and sets an empty
            // Query.
            if (result.IsAbsoluteUri && queryParameters != _emptyNameValueCollection)
            {
                var builder = new UriBuilder(result);
                builder.Query = queryParameters.ToString();
                result = builder.Uri;
            }

            return result;
        }

        /// <summary>
        /// Keys are matched exactly after uppercasing, so "password" and "Pass" match but
        /// "userPassword" does not.
        /// </summary>
        private static readonly string[] _sensitiveDataKeys = new[] { "PASSWORD", "PASS" };
        /// <summary>
        /// Cleans up the URI by removing sensitive information that is included in the query string
        /// For example, this will ensure that login and password information is removed from the uri
        /// </summary>
        /// <param name="originalUri">The original URI.</param>
        /// <returns></returns>
        public static Uri RemoveSensitiveInformation(this Uri originalUri)
        {
            Requires.NotNull(originalUri, nameof(originalUri));

            var builder = new UriBuilder(originalUri);
            // Keys are upper-cased with the invariant culture so the check does not depend on the
            // current culture.
            var queryString = HttpUtility.ParseQueryString(builder.Query);

            // make sure anything sensitive gets removed
            foreach (var key in queryString.AllKeys)
            {
                if (key != null && _sensitiveDataKeys.Contains(key.ToUpperInvariant()))
                {
                    // The value is overwritten rather than the key removed, so the output still
                    // shows that the parameter was present.
                    queryString[key] = "REMOVED";
                }
            }

            builder.Query = queryString.ToString();

            return builder.Uri;
        }

        private static Uri EnsureCorrectFormat(Uri uri)
        {
            Requires.NotNull(uri, nameof(uri));

            // ensure the uri ends in a "/" if it doesn't already
            if (uri.IsAbsoluteUri)
            {
                if (!uri.AbsolutePath.EndsWith("/", StringComparison.CurrentCulture))
                {
                    var builder = new UriBuilder(uri);
                    builder.Path += "/";
                    return builder.Uri;
                }
            }
            else
            {
                var original = uri.OriginalString;
                var pathEnd = original.IndexOfAny(new[] { '?', '#' });
                var path = pathEnd < 0 ? original : original.Substring(0, pathEnd);
                var rest = pathEnd < 0 ? string.Empty : original.Substring(pathEnd);
                if (!path.EndsWith("/", StringComparison.CurrentCulture))
                {
                    // A relative URI has no AbsolutePath, so the slash is added to the path part
                    // of its original text.
                    return new Uri(path + "/" + rest, UriKind.Relative);
                }
            }

            return uri;
        }
    }
}
