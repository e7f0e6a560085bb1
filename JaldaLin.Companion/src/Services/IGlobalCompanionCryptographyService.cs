/*
 * Contract to sign and verify data and to encrypt and decrypt it; Encrypt can return a generated
 * Base64 IV through its ref parameter.
 */
using JaldaLin.Companion.Configuration;
using System;

namespace JaldaLin.Companion.Services
{
    public interface IGlobalCompanionCryptographyService
    {
        Byte[] SignData(Byte[] data);

        void VerifySignature(Byte[] data, Byte[] signature);

        Byte[] Encrypt(Byte[] data, ref String base64InitializationVector);

        Byte[] Decrypt(Byte[] data, String base64InitializationVector);
    }
}
