/*
 * Identifies a document link by its id, together with a password string.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class ViewDocumentLinkDto
  {
    public string DocumentLinkId { get; set; }

    public string Password { get; set; }
  }
}
