/*
 * Setup data for an external authenticator of a given TfaMethod on one account: a setup code and a
 * QR code image URL.
 */
using JaldaLin.Services.Contracts.Authentication;

namespace JaldaLin.Services.Contracts.Preferences
{
    public class RequestExternalAuthenticatorDto
    {
        public string AccountId { get; set; }

        public TfaMethod ExternalAuthenticatorType { get; set; }

        public string SetupCode { get; set; }

        public string QrCodeImageUrl { get; set; }
    }
}
