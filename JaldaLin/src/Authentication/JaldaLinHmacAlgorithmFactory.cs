using System;
using JaldaLin.Cryptography;
using JaldaLin.Validations;

namespace JaldaLin.Authentication
{
    /// <summary>
    /// Picks the request signing algorithm for a Web API version: version 4 and later, or 1 to 3.
    /// </summary>
    public class JaldaLinHmacAlgorithmFactory
    {
        public IJaldaLinHmacAlgorithm For(Version apiVersion)
        {
            Requires.NotNull(apiVersion, nameof(apiVersion));
            return apiVersion.Major >= 4 ? new JaldaLinV4HmacAlgorithm() : (IJaldaLinHmacAlgorithm)new JaldaLinV1To3HmacAlgorithm();
        }
    }
}
