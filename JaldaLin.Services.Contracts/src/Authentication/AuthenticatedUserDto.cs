/*
 * Describes the signed-in user: account identifier, first and last names, granted access rights,
 * and a public IP address string.
 */
namespace JaldaLin.Services.Contracts.Authentication
{
  public class AuthenticatedUserDto
  {
    public string AccountId { get; set; }

    public string UserName { get; set; }

    public string FirstName { get; set; }

    public string LastName { get; set; }

    public AuthenticatedUserAccessRight[] AccessRights { get; set; }

    public string PublicIpAddress { get; set; }
  }
}
