/*
 * Carries a user name and password sign-in, plus the chosen two-factor method, its code, and the
 * persistence and remember-device flags.
 */
namespace JaldaLin.Services.Contracts.Authentication
{
  public class BasicAuthenticationDto
  {
    public string UserName { get; set; }

    public string Password { get; set; }

    public bool IsPersistent { get; set; }

    public TfaMethod TfaMethod { get; set; }

    public string TfaCode { get; set; }

    public bool RememberDevice { get; set; }
  }
}
