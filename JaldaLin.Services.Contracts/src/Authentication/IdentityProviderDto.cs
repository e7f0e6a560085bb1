/*
 * Describes one sign-in provider by key, display caption and provider type.
 */
namespace JaldaLin.Services.Contracts.Authentication
{
  public class IdentityProviderDto
  {
    public string IdentityProviderKey { get; set; }

    public string Caption { get; set; }

    public IdentityProviderType ProviderType { get; set; }
  }
}
