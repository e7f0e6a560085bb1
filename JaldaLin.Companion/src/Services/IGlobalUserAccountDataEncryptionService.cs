namespace JaldaLin.Companion.Services
{
   /// <summary>
   /// Defines a service that encrypts and decrypts data exclusive to the host service user account.
   /// </summary>
   public interface IGlobalUserAccountDataEncryptionService
   {
      /// <summary>
      /// Encrypts data exclusive to the host service user account.
      /// </summary>
      /// <param name="unencryptedData">The data to encrypt.</param>
      /// <returns>The encrypted data.</returns>
      byte[] EncryptData(byte[] unencryptedData);

      /// <summary>
      /// Decrypts data that is exclusive to the host service user account.
      /// </summary>
      /// <param name="encryptedData">The data to decrypt.</param>
      /// <returns>The decrypted data.</returns>
      byte[] DecryptData(byte[] encryptedData);
   }
}
