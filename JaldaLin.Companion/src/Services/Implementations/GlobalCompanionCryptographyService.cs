/*
 * Implements the cryptography service with a new RSA instance for each sign or verify call and a
 * new AES instance for each encrypt or decrypt call. Both are built from the injected
 * configuration and disposed when the call ends. Signatures use SHA-512 with PKCS#1 v1.5 padding,
 * and a failed verification throws JaldaLinCompanionSignatureValidationFailedException instead of
 * returning false. AES runs in CBC mode with PKCS7 padding and a 128-bit block, keyed from a
 * Base64 string. The IV travels as Base64 text: Encrypt can generate one and hand it back, and
 * Decrypt must be given that same text.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace JaldaLin.Companion.Services.Implementations
{
    using Configuration;
    using Exceptions.Cryptography;
    using Validations;

    internal class GlobalCompanionCryptographyService : IGlobalCompanionCryptographyService
    {
        private readonly ICompanionCryptographyServiceConfiguration _cryptographyConfiguration;

        public GlobalCompanionCryptographyService(ICompanionCryptographyServiceConfiguration cryptographyConfiguration)
        {
            Requires.NotNull(cryptographyConfiguration, "cryptographyConfiguration");

            _cryptographyConfiguration = cryptographyConfiguration;
        }

        /// <summary>
        /// Signing needs the private key, so the configured XML must carry private parameters for
        /// this call; verification needs only the public part.
        /// </summary>
        public Byte[] SignData(Byte[] data)
        {
            using (var signingAlgorithm = CreateSigningAlgorithm())
            {
                var result = signingAlgorithm.SignData(data, HashAlgorithmName.SHA512, RSASignaturePadding.Pkcs1);

                return result;
            }
        }

        public void VerifySignature(Byte[] data, Byte[] signature)
        {
            using (var signingAlgorithm = CreateSigningAlgorithm())
            {
                var isValidSignature = signingAlgorithm.VerifyData(data, signature, HashAlgorithmName.SHA512, RSASignaturePadding.Pkcs1);

                if (!isValidSignature)
                {
                    throw new JaldaLinCompanionSignatureValidationFailedException();
                }
            }
        }

        public Byte[] Encrypt(Byte[] data, ref String base64InitializationVector)
        {
            Requires.NotNull(data, "data");

            // Passing the caller's variable by ref lets the helper write back a newly generated IV
            // when the variable was null; the caller must keep that IV to decrypt later.
            using (var encryptionDecryptionAlgorithm = CreateEncryptionDecryptionAlgorithm(ref base64InitializationVector))
            {
                using (var encryptor = encryptionDecryptionAlgorithm.CreateEncryptor())
                {
                    // TransformFinalBlock handles the whole buffer in one pass and adds PKCS7
                    // padding, so a 20-byte input yields 32 bytes and an empty input yields 16.
                    var result = encryptor.TransformFinalBlock(data, 0, data.Length);

                    return result;
                }
            }
        }

        public Byte[] Decrypt(Byte[] data, String base64InitializationVector)
        {
            Requires.NotNull(data, "data");
            Requires.NotNull(base64InitializationVector, "base64InitializationVector");

            // The IV was checked as non-null above, so the helper only decodes it here and never
            // replaces it.
            using (var encryptionDecryptionAlgorithm =  CreateEncryptionDecryptionAlgorithm(ref base64InitializationVector))
            {
                using (var decryptor = encryptionDecryptionAlgorithm.CreateDecryptor())
                {
                    // In CBC mode the ciphertext must be a whole number of 16-byte blocks, so a
                    // truncated buffer fails at this point.
                    var result = decryptor.TransformFinalBlock(data, 0, data.Length);

                    return result;
                }
            }
        }

        /// <summary>
        /// Returns an RSA instance that the caller owns and must dispose; if loading the key
        /// throws, the instance is disposed before the exception propagates.
        /// </summary>
        internal RSA CreateSigningAlgorithm()
        {
            Requires.NotNull(_cryptographyConfiguration.SigningAlgorithmInitializationParameters, nameof(_cryptographyConfiguration.SigningAlgorithmInitializationParameters));

            var signingAlgorithm = RSA.Create();
            try
            {
                // FromXmlString then replaces the key with the one in the XML, so the effective
                // key size follows the configured key.
                signingAlgorithm.KeySize = 2048;

                if (_cryptographyConfiguration.SigningAlgorithmInitializationParameters != null)
                {
                    signingAlgorithm.FromXmlString(_cryptographyConfiguration.SigningAlgorithmInitializationParameters);
                }

                var result = signingAlgorithm;

                return result;
            }
            catch
            {
                signingAlgorithm?.Dispose();

                throw;
            }
        }

        /// <summary>
        /// Returns an AES instance that the caller owns. When the IV argument is null it is set to
        /// the Base64 form of the random IV that Aes.Create generated; otherwise the argument is
        /// decoded and applied.
        /// </summary>
        internal Aes CreateEncryptionDecryptionAlgorithm(ref String base64InitializationVector)
        {
            Requires.NotNull(_cryptographyConfiguration.EncryptionAlgorithmInitializationKey, nameof(_cryptographyConfiguration.EncryptionAlgorithmInitializationKey));

            var encryptionDecryptionAlgorithm = Aes.Create();
            try
            {
                encryptionDecryptionAlgorithm.BlockSize = 128;
                encryptionDecryptionAlgorithm.FeedbackSize = 8;
                // Assigning Key below resets KeySize to that key's length, so a 32-byte key keeps
                // AES-256 while a 16-byte key would switch to AES-128.
                encryptionDecryptionAlgorithm.KeySize = 256;
                encryptionDecryptionAlgorithm.Mode = CipherMode.CBC;
                encryptionDecryptionAlgorithm.Padding = PaddingMode.PKCS7;

                // Malformed Base64 throws FormatException, and the catch below disposes the
                // instance before rethrowing.
                encryptionDecryptionAlgorithm.Key = Convert.FromBase64String(_cryptographyConfiguration.EncryptionAlgorithmInitializationKey);

                if (base64InitializationVector != null)
                {
                    // The decoded IV must be 16 bytes to match the 128-bit block size, otherwise
                    // the setter throws.
                    encryptionDecryptionAlgorithm.IV = Convert.FromBase64String(base64InitializationVector);
                }
                else
                {
                    base64InitializationVector = Convert.ToBase64String(encryptionDecryptionAlgorithm.IV);
                }

                var result = encryptionDecryptionAlgorithm;

                return result;
            }
            catch
            {
                encryptionDecryptionAlgorithm?.Dispose();

                throw;
            }
        }
    }
}
