/*
 * Carries a user's numeric id, login name, and first and last names.
 */
namespace JaldaLin.Services.Contracts.Security
{
    public class UserDto
    {
        public int Id { get; set; }
        public string LoginName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
