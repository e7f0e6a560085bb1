/*
 * Pairs one account identifier with an array of group strings.
 */
namespace JaldaLin.Services.Contracts.Groups.Administration
{
    public class AdminAccountGroupsDto
    {
        public string AccountId { get; set; }

        public string[] Groups { get; set; }
    }
}
