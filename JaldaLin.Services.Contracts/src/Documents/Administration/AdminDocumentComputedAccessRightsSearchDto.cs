/*
 * Adds an account identifier to the document-identifier search criteria.
 */
namespace JaldaLin.Services.Contracts.Documents.Administration
{
    public class AdminDocumentComputedAccessRightsSearchDto : DocumentComputedAccessRightsSearchDto
    {
        public string AccountId { get; set; }
    }
}
