/*
 * Adds a sender email address and a password-expiration opt-out to the inherited user account
 * settings.
 */
namespace JaldaLin.Services.Contracts.Accounts.Administration
{
    public class AdminUserAccountSettingsDto : UserAccountSettingsDto
    {
        public string SendFromEmailAddress { get; set; }

        public bool IsPasswordExpirationDisabled { get; set; }
    }
}
