/*
 * Pairs one account identifier with a flag that marks its access as removed.
 */
using JaldaLin.Services.Contracts.Documents;
using JaldaLin.Services.Contracts.Security;

namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class DocumentUserAccess
  {
    public string AccountId { get; set; }

    public bool IsRemoved { get; set; }
  }
}
