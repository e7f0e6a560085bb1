/*
 * Per-account settings: phone, default signature, comments, a results page size and four
 * two-factor flags. ResultsPageSize is zero until set, and whether the authenticator app is
 * verified is tracked apart from whether it is enabled.
 */
namespace JaldaLin.Services.Contracts.Accounts
{
    public class UserAccountSettingsDto
    {
        public string AccountId { get; set; }

        public string Phone { get; set; }

        public string DefaultSignature { get; set; }

        public string Comments { get; set; }

        public int ResultsPageSize { get; set; }

        public bool IsTfaTextMessagingEnabled { get; set; }

        public bool IsTfaEmailMessagingEnabled { get; set; }

        public bool IsTfaAuthenticatorAppEnabled { get; set; }

        public bool IsTfaAuthenticatorAppVerified { get; set; }
    }
}
