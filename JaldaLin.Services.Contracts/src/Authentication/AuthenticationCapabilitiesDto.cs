/*
 * Tells clients how sign-in works: the interactive login URL, which authentication cookie to use,
 * whether unauthenticated self-registration is open, which identity providers exist, and an
 * optional provider for automatic login.
 */
namespace JaldaLin.Services.Contracts.Authentication
{
  public class AuthenticationCapabilitiesDto
  {
    public string InteractiveLoginUrl { get; set; }

    public string AuthenticationCookieName { get; set; }

    public string AuthenticationCookieUrl { get; set; }

    public bool AllowNotAuthenticatedNewUserRegistrations { get; set; }

    public IdentityProviderDto[] IdentityProviders { get; set; }

    public IdentityProviderDto AutoLoginExternalAuthProvider { get; set; }
  }
}
