/*
 * Minimal group view that holds only an identifier and a name.
 */
namespace JaldaLin.Services.Contracts.Groups
{
    public class BasicGroupDto
    {
        public string GroupId { get; set; }
        
        public string Name { get; set; }
    }
}
