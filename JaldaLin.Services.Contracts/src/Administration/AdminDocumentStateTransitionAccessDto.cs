/*
 * Lists the account and group identifiers granted access to one document state transition.
 */
namespace JaldaLin.Services.Contracts.Administration
{
  public class AdminDocumentStateTransitionAccessDto
  {
    public string DocumentStateTransitionId { get; set; }

    public string[] Accounts { get; set; }

    public string[] Groups { get; set; }
  }
}
