/*
 * Has no members; only its type marks the authentication check payload.
 */
namespace JaldaLin.Services.Contracts.Authentication
{
  public class AuthenticationCheckDto
  {
  }
}
