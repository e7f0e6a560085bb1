/*
 * Group search criteria that hold only a name.
 */
namespace JaldaLin.Services.Contracts.Groups
{
    public class BasicGroupSearchDto
    {
        public string Name { get; set; }
    }
}
