/*
 * Has no members; only the type itself is exposed.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class DocumentMessageAttachmentDto
  {
  }
}
