/*
 * Minimal account view that holds only an identifier, an email and a name.
 */
namespace JaldaLin.Services.Contracts.Accounts
{
    public class BasicUserAccountDto
    {
        public string AccountId { get; set; }

        public string Email { get; set; }

        public string Name { get; set; }
    }
}
