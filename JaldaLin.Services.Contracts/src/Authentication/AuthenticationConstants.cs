/*
 * Holds shared constants for sign-in: bounds on authenticator secret and salt lengths, display
 * names for the two-factor methods, and cookie key strings.
 */
namespace JaldaLin.Services.Contracts.Authentication
{
  public sealed class AuthenticationConstants
  {
    // https://github.com/google/google-authenticator/wiki/Key-Uri-Format
    public const string AuthenticatorApplicationName = "Example Vendor - JaldaLin";
    public const int MinimumGoogleAuthenticatorSecretLength = 5;
    public const int MaximumGoogleAuthenticatorSecretLength = 32;
    public const int MaximumGoogleAuthenticatorSaltLength = 10;
    /// <summary>
    /// These are the display names that TfaMethodName.GetDisplayName returns. TfaNone is not
    /// returned, because None maps to an empty string there.
    /// </summary>
    public const string TfaNone = "None";
    public const string TfaText = "Text";
    public const string TfaEmail = "Email";
    public const string TfaPhone = "Phone";
    public const string TfaGoogleAuth = "Google Authenticator";
    public const string RememberMeCookieKey = "JaldaLin.Authentication.RememberMe";
    public const string TfaCookieKey = "JaldaLin.Authentication.SelectedTfa";
    public const string RememberDevice = "I Remember You";
  }
}
