using System;
using System.Threading;
using System.Threading.Tasks;
using JaldaLin.Authentication;

namespace JaldaLin.Cryptography
{
    /// <summary>
    /// Signs JaldaLin Web API requests; one implementation per API version.
    /// </summary>
    public interface IJaldaLinHmacAlgorithm
    {
        string GenerateTimestamp();

        DateTimeOffset? TryParseTimestamp(string? input);

        Task<string> GenerateSignatureAsync(JaldaLinHmacAlgorithmParameters signatureParameters, CancellationToken cancellationToken);
    }
}
