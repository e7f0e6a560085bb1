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
    /// Version 1-3 implementation of JaldaLinHmacAlgorithm
    /// </summary>
    /// <seealso cref="JaldaLinHmacAlgorithm" />
    internal class JaldaLinV1To3HmacAlgorithm : IJaldaLinHmacAlgorithm
    {
        /// <summary>
        /// Generates the timestamp.
        /// </summary>
        /// <returns>A timestamp as a string.</returns>
        public string GenerateTimestamp()
        {
            // Get the UTC timestamp
            long utcTimestamp = Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds);

            // Convert to a string in milliseconds
            string utcTimestampString = utcTimestamp.ToString(CultureInfo.InvariantCulture);

            // Milliseconds since the Unix epoch in invariant digits, rounded to the nearest whole
            // number; 1.5 seconds after the epoch gives "1500".
            return utcTimestampString;
        }

        /// <summary>
        /// Tries to parse the timestamp. If unsuccessful, null is returned.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>The UTC value of the input timespan if succeeded, null if failed.</returns>
        public DateTimeOffset? TryParseTimestamp(string? input)
        {
            // Get timestamp
            bool success = long.TryParse(input?.Trim(), out long timestamp);

            // fail fast if no timestamp
            if (!success)
            {
                // Null, blank, non-numeric or out-of-range input returns null; surrounding
                // whitespace is ignored.
                return null;
            }

            // Get the full timestamp string and convert to DateTime.UTC
            var requestTimestamp = DateTimeOffset.FromUnixTimeMilliseconds(timestamp).ToUniversalTime();

            return requestTimestamp;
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

            // Only the token then the timestamp are signed, with nothing between them; host, path,
            // verb and body are not covered. Secret must be set.
            using (var hmac = new JaldaLinProgressiveHmacSha256(signatureParameters.Secret!))
            {
                // Write the token
                hmac.Add(signatureParameters.Token);

                // Write the timestamp
                hmac.Add(signatureParameters.Timestamp);

                // Convert to hexadecimal and return as a string
                string signatureString = BitConverter.ToString(hmac.FinalHash).Replace("-", "");

                // Each hash byte becomes two uppercase hex digits with the dashes removed, so
                // bytes 0x0A 0xFF give "0AFF".
                return await Task.FromResult(signatureString).ConfigureAwait(false);
            }
        }
    }
}
