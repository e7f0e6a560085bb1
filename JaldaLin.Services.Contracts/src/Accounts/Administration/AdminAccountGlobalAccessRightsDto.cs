/*
 * Pairs one account identifier with an array of global access right strings.
 */
namespace JaldaLin.Services.Contracts.Accounts.Administration
{
    public class AdminAccountGlobalAccessRightsDto
    {
        public string AccountId { get; set; }

        public string[] GlobalAccessRights { get; set; }
    }
}
