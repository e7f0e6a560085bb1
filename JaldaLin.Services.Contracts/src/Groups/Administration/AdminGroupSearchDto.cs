/*
 * Group search criteria by name and by an array of group identifiers.
 */
namespace JaldaLin.Services.Contracts.Groups.Administration
{
    public class AdminGroupSearchDto
    {
        public string Name { get; set; }

        public string[] GroupIds { get; set; }
    }
}
