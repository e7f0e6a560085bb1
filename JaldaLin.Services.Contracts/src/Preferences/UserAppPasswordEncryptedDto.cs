/*
 * Holds an account id together with an app password and a secret, both as encrypted strings.
 */
namespace JaldaLin.Services.Contracts.Preferences
{
    public class UserAppPasswordEncryptedDto
    {
        public string AccountId { get; set; }

        public string EncryptedAppPassword { get; set; }

        public string EncryptedSecret { get; set; }
    }
}
