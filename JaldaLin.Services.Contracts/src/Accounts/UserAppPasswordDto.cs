/*
 * Describes one application password of a user, with its creation date and optional revocation and
 * expiry dates.
 */
using System;

namespace JaldaLin.Services.Contracts.Accounts
{
  public class UserAppPasswordDto
  {
    public string UserAppPasswordId { get; set; }
    public string ApplicationId { get; set; }
    public string FriendlyName { get; set; }
    public bool IsExported { get; set; }
    public DateTimeOffset CreationDate { get; set; }
    /// <summary>
    /// Nullable, unlike CreationDate, so either date can be left unset.
    /// </summary>
    public DateTimeOffset? RevocationDate { get; set; }
    public DateTimeOffset? ExpirationDate { get; set; }
  }
}
