/*
 * Bundles a bearer token with a signature and the signature's epoch timestamp, held as a long.
 */
namespace JaldaLin.Services.Contracts.Authentication
{
  public class AuthenticationLegacyBearerToken
  {
    public string BearerToken { get; set; }
    public string Signature { get; set; }
    public long SignatureEpochTimestamp { get; set; }
  }
}
