/*
 * Carries an account id, the TfaMethod of an external authenticator and a confirmation code.
 */
using JaldaLin.Services.Contracts.Authentication;

namespace JaldaLin.Services.Contracts.Preferences
{
    public class ConfirmExternalAuthenticatorDto
    {
        public string AccountId { get; set; }

        public TfaMethod ExternalAuthenticatorType { get; set; }

        public string Code { get; set; }
    }
}
