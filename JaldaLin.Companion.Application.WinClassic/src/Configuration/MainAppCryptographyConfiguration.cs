/*
 * Provides cryptography settings where signing works and encryption does not; the signing values
 * come from the inherited signature-verification configuration.
 */
using JaldaLin.Companion.Configuration;
using System;

namespace JaldaLin.Companion.Application.WinClassic.Configuration
{
    /// <summary>
    /// Application crypto configuration values.
    /// </summary>
    internal class MainAppCryptographyConfiguration : CommonCryptographySignatureVerificationConfiguration, ICompanionCryptographyServiceConfiguration
    {
        public string EncryptionAlgorithmInitializationKey
        {
            get
            {
                // Reading this key always throws, so this configuration can never yield an
                // encryption key.
                throw new NotSupportedException("Encryption is not supported.");
            }
        }

        public MainAppCryptographyConfiguration() { }

        /// <summary>
        /// Explicit interface member that returns the base class's value, so reads through the
        /// interface and through the base type agree.
        /// </summary>
        string ICompanionCryptographyServiceConfiguration.SigningAlgorithmInitializationParameters => base.SigningAlgorithmInitializationParameters;
    }
}
