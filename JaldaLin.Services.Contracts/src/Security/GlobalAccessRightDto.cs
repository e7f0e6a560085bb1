/*
 * One global access right, given as a string identifier and a display name.
 */
namespace JaldaLin.Services.Contracts.Security
{
    public class GlobalAccessRightDto
    {
        public string AccessRightId { get; set; }
        
        public string DisplayName { get; set; }
    }
}
