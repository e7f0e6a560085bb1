/*
 * Inherits every transition field for user endpoints and adds no members.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class UserDocumentStateTransitionDto : DocumentStateTransitionDto
  {
  }
}
