/*
 * Supplies the RSA key XML used for signing and the Base64 AES key used for encryption.
 */
using System;

namespace JaldaLin.Companion.Configuration
{
    public interface ICompanionCryptographyServiceConfiguration
    {
        String SigningAlgorithmInitializationParameters
        {
            get;
        }

        String? EncryptionAlgorithmInitializationKey
        {
            get;
        }
    }
}
