/*
 * Holds the state of an email connector: whether it was created and authenticated, its provider
 * type, an authentication URI and the email address.
 */
namespace JaldaLin.Services.Contracts.Preferences
{
    public class EmailConnectorDto
    {
        public bool IsEmailConnectorCreated { get; set; }

        public EmailConnectionProviderType EmailConnectorProvider { get; set; }

        public bool IsAuthenticated { get; set; }

        public string AuthenticationUri { get; set; }

        public string EmailAddress { get; set; }
    }
}
