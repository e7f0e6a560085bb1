/*
 * A password provider description that can also turn remember-me off.
 */
namespace JaldaLin.Services.Contracts.Authentication
{
  public class PasswordIdentityProviderDto : IdentityProviderDto
  {
    public bool DisableRememberMe { get; set; }
  }
}
