/*
 * Pairs one group identifier with the document access rights that group holds.
 */
using JaldaLin.Services.Contracts.Security;

namespace JaldaLin.Services.Contracts.Administration
{
  public class DocumentStateGroupAccess
  {
    public string GroupId { get; set; }

    public DocumentAccessRight[] AccessRights { get; set; }
  }
}
