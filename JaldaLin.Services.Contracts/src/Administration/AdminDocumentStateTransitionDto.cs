/*
 * Reuses every transition field unchanged for administrator endpoints and adds no members.
 */
using JaldaLin.Services.Contracts.DocumentManagement;

namespace JaldaLin.Services.Contracts.Administration
{
  public class AdminDocumentStateTransitionDto : DocumentStateTransitionDto
  {
  }
}
