/*
 * Selects an external identity provider by its key for sign-in.
 */
namespace JaldaLin.Services.Contracts.Authentication
{
  public class ExternalAuthenticationDto
  {
    public string IdentityProviderKey { get; set; }
  }
}
