/*
 * Pairs one group id with one global access right id.
 */
namespace JaldaLin.Services.Contracts.Security.Administration
{
    public class AccountGroupGlobalAccessRight
    {
        public string GroupId { get; set; }

        public string AccessRightId { get; set; }
    }
}
