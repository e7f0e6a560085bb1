#region Using Directives

using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using JaldaLin.Cryptography;
using JaldaLin.Validations;

#endregion

namespace JaldaLin.Authentication
{
    /// <summary>
    /// Version 4 implementation of JaldaLinHmacAlgorithm
    /// </summary>
    /// <seealso cref="JaldaLinHmacAlgorithm" />
    internal class JaldaLinV4HmacAlgorithm : IJaldaLinHmacAlgorithm
    {
        /// <summary>
        /// Generates the timestamp.
        /// </summary>
        /// <returns>A timestamp as a string.</returns>
        public string GenerateTimestamp()
        {
            // Get the UTC timestamp
            string utcTimestamp = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
            // Second precision, 24-hour clock and a literal Z, in the invariant culture.
            return utcTimestamp;
        }

        /// <summary>
        /// Tries to parse the timestamp. If unsuccessful, <c>null</c> is returned.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>The UTC value of the input timespan if succeeded, <c>null</c> if failed.</returns>
        public DateTimeOffset? TryParseTimestamp(string? input)
        {
            // This version never parses timestamps; every call throws.
            throw new NotSupportedException("Parsing an ISO-8601 timestamp under the current runtime is not supported.");
        }

        /// <summary>
        /// Asynchronously generates the signature.
        /// </summary>
        /// <param name="signatureParameters">The signature parameters.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>An awaitable task with a result as a string.</returns>
        public async Task<string> GenerateSignatureAsync(JaldaLinHmacAlgorithmParameters signatureParameters, CancellationToken cancellationToken)
        {
            Requires.NotNull(signatureParameters, nameof(signatureParameters));

            // Signed text is token, timestamp, lowercased host, path, query and uppercased verb,
            // each followed by "\n", then the body. Changing order, casing or separators changes
            // every signature. Secret, host, path and verb must not be null.
            using (var hmac = new JaldaLinProgressiveHmacSha256(signatureParameters.Secret!))
            {
                // Add token
                hmac.Add(signatureParameters.Token);
                hmac.Add("\n");

                // Add timestamp
                hmac.Add(signatureParameters.Timestamp);
                hmac.Add("\n");

                // Add host name
                hmac.Add(signatureParameters.RequestHostName!.ToLowerInvariant());
                hmac.Add("\n");

                // Add request path
                if (!signatureParameters.RequestPath!.StartsWith("/", StringComparison.Ordinal))
                {
                    // The path is signed with one leading slash and no trailing slash: "docs/"
                    // signs as "/docs", "/" signs as empty and "" signs as "/".
                    hmac.Add("/");
                }

                if (signatureParameters.RequestPath!.EndsWith("/", StringComparison.Ordinal))
                {
                    hmac.Add(signatureParameters.RequestPath!.Substring(0, signatureParameters.RequestPath!.Length - 1));
                }
                else
                {
                    hmac.Add(signatureParameters.RequestPath!);
                }

                hmac.Add("\n");

                // Add query string (encoded)
                if (!string.IsNullOrEmpty(signatureParameters.RequestEncodedQueryString))
                {
                    // Add the "?"
                    if (!signatureParameters.RequestEncodedQueryString!.StartsWith("?"))
                    {
                        // A non-empty query gets exactly one leading "?", so "a=1" and "?a=1" sign
                        // the same.
                        hmac.Add("?");
                    }

                    hmac.Add(signatureParameters.RequestEncodedQueryString!);
                }

                // Written even with no query, so an absent query leaves an empty line rather than
                // shifting the verb up.
                hmac.Add("\n");

                // Add request method
                hmac.Add(signatureParameters.RequestVerb!.ToUpperInvariant());
                hmac.Add("\n");

                // Add body
                if (signatureParameters.RequestBodyMessageStream != null)
                {
                    await hmac.AddAsync(signatureParameters.RequestBodyMessageStream!, cancellationToken);
                }

                // Convert to BASE64 and return as a string
                string signatureString = Convert.ToBase64String(hmac.FinalHash);

                // Base64 here, unlike the hex output of versions 1 to 3.
                return signatureString;
            }
        }
    }
}
