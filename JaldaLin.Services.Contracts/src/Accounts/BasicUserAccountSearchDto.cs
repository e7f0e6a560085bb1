/*
 * Search criteria holding a single Email value alongside a separate array of ExactEmails.
 */
namespace JaldaLin.Services.Contracts.Accounts
{
    public class BasicUserAccountSearchDto
    {
        public string Email { get; set; }

        public string[] ExactEmails { get; set; }
    }
}
