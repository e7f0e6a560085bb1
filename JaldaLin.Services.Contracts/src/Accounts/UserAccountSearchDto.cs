/*
 * User search criteria: a flag to include inactive users, a name, and an array of exact username
 * values.
 */
namespace JaldaLin.Services.Contracts.Accounts
{
    public class UserAccountSearchDto
    {
        public bool IsInactiveUsersIncluded { get; set; }

        public string Name { get; set; }

        public string[] ExactUsernameSearchValues { get; set; }
    }
}
