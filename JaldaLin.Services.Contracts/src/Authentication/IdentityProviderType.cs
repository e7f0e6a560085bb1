/*
 * Enumerates the provider kinds; None comes first, so it is the default zero value.
 */
namespace JaldaLin.Services.Contracts.Authentication
{
  public enum IdentityProviderType
  {
    None,
    Password,
    Adfs,
    Google,
    Saml,
    OpenIdConnect,
    OpenIdConnectAuthCode
  }
}
