/*
 * Supplies the launcher's cryptography settings by reusing the inherited signature-verification
 * setup. Reading the encryption key always throws NotSupportedException.
 */
using System;
using JaldaLin.Companion.Configuration;

namespace JaldaLin.Companion.Launcher.WinClassic.Configuration
{
    internal class LauncherCryptographyConfiguration : CommonCryptographySignatureVerificationConfiguration, ICompanionCryptographyServiceConfiguration
    {
        public string EncryptionAlgorithmInitializationKey
        {
            get { throw new NotSupportedException("Encryption is not supported."); }
        }
    }
}
