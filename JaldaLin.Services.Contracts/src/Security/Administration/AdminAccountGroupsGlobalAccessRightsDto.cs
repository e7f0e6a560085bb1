/*
 * For one account, lists pairs of a group id and a global access right id.
 */
namespace JaldaLin.Services.Contracts.Security.Administration
{
    public class AdminAccountGroupsGlobalAccessRightsDto
    {
        public string AccountId { get; set; }

        public AccountGroupGlobalAccessRight[] AccountGroupsGlobalAccessRights { get; set; }
    }
}
