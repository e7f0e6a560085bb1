/*
 * Adds nothing to the version DTO; only the type differs.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class DocumentVersionFileDto : DocumentVersionDto
  {
  }
}
