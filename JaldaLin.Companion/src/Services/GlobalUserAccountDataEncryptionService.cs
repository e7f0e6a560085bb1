/*
 * Encrypts and decrypts byte arrays with Windows data protection for the current user, mixing in a
 * fixed entropy value. Any decryption failure is rethrown as JaldaLinCompanionDataCryptoException,
 * while encryption errors pass through unwrapped.
 */
using System;

using System.Security.Cryptography;
using System.Text;
using JaldaLin.Companion.Exceptions.Cryptography;

namespace JaldaLin.Companion.Services
{
    /// <summary>
    ///     Protects sensitive user account data for the current Windows user.
    /// </summary>
    internal class GlobalUserAccountDataEncryptionService: IGlobalUserAccountDataEncryptionService
    {
        /// <summary>
        ///     Class Constuctor.
        /// </summary>
        public GlobalUserAccountDataEncryptionService ()
        {
        }

        public byte[] EncryptData (byte[] unencryptedData)
        {
            // With CurrentUser scope, only the same Windows user account can later decrypt the
            // result.
            return ProtectedData.Protect (unencryptedData, _entropy, DataProtectionScope.CurrentUser);
        }

        /// <exception cref="JaldaLinCompanionDataCryptoException"></exception>
        public byte[] DecryptData (byte[] encryptedData)
        {
            try
            {
                // Scope and entropy must match those used in EncryptData, otherwise unprotecting
                // fails.
                return ProtectedData.Unprotect (encryptedData, _entropy, DataProtectionScope.CurrentUser);
            }
            catch (Exception ex)
            {
                throw new JaldaLinCompanionDataCryptoException ("An error occured during decryption of sensitive data.", ex);
            }
        }

        /// <summary>
        /// Static and fixed, so every instance and every run use matching entropy; changing it
        /// makes previously stored data undecryptable.
        /// </summary>
        private static readonly byte[] _entropy = Encoding.ASCII.GetBytes ("JaldaLin");
    }
}
