namespace JaldaLin.Services.Contracts.Security
{
    public class UserDataProtectionDto
    {
        /// <summary>
        /// This will be an encrypted block of data that is encrypted
        /// using known parameters and a unique user api key.
        /// </summary>
        public string Payload { get; set; }
    }
}
