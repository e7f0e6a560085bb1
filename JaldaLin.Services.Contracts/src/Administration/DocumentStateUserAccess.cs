/*
 * Pairs one account identifier with the document access rights that account holds.
 */
using JaldaLin.Services.Contracts.Security;

namespace JaldaLin.Services.Contracts.Administration
{
  public class DocumentStateUserAccess
  {
    public string AccountId { get; set; }

    public DocumentAccessRight[] AccessRights { get; set; }
  }
}
