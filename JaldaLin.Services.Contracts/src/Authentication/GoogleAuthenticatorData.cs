/*
 * Holds what an authenticator app needs for enrollment: a QR code URL, a manual entry code and an
 * application name.
 */
namespace JaldaLin.Services.Contracts.Authentication
{
  public class GoogleAuthenticatorData
  {
    // https://github.com/google/google-authenticator/wiki/Key-Uri-Format
    public string QrCodeUrl { get; set; }
    public string ManualEntryCode { get; set; }
    public string ApplicationName { get; set; }
  }
}
