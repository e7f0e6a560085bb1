/*
 * Pairs one group identifier with an array of account strings.
 */
namespace JaldaLin.Services.Contracts.Groups.Administration
{
    public class AdminGroupAccountsDto
    {
        public string GroupId { get; set; }

        public string[] Accounts { get; set; }
    }
}
