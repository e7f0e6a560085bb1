/*
 * Represents a document listed for an account's document-specific access; adds no members.
 */
using JaldaLin.Services.Contracts.Documents;
using JaldaLin.Services.Contracts.Users;

namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class UserDocumentSpecificAccessDocumentDto : DocumentDto
  {
  }
}
