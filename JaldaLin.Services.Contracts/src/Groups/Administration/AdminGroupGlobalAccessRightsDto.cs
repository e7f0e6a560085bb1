/*
 * Pairs one group identifier with an array of global access right strings.
 */
namespace JaldaLin.Services.Contracts.Groups.Administration
{
    public class AdminGroupGlobalAccessRightsDto
    {
        public string GroupId { get; set; }

        public string[] GlobalAccessRights { get; set; }
    }
}
