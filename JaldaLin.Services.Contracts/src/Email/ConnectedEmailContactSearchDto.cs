/*
 * Holds a single string used as the email search value.
 */
namespace JaldaLin.Services.Contracts.Email
{
    public class ConnectedEmailContactSearchDto
    {
        public string EmailSearchValue { get; set; }
    }
}
