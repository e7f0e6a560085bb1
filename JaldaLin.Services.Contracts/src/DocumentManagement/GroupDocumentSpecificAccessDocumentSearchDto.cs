/*
 * Filters document-specific access documents by one group identifier.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class GroupDocumentSpecificAccessDocumentSearchDto
  {
    public string GroupId { get; set; }
  }
}
