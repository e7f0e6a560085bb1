/*
 * Holds one contact as an email address with its display name.
 */
namespace JaldaLin.Services.Contracts.Email
{
    public class ConnectedEmailContactDto
    {
        public string EmailAddress { get; set; }

        public string DisplayName { get; set; }
    }
}
