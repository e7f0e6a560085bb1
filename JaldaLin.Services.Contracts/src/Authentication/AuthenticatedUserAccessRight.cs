/*
 * Wraps one access right identifier granted to the signed-in user.
 */
namespace JaldaLin.Services.Contracts.Authentication
{
  public class AuthenticatedUserAccessRight
  {
    public string AccessRightId { get; set; }
  }
}
