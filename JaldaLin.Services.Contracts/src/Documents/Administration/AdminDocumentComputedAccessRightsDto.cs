/*
 * Adds an account identifier to a document's computed access rights.
 */
namespace JaldaLin.Services.Contracts.Documents.Administration
{
    public class AdminDocumentComputedAccessRightsDto : DocumentComputedAccessRightsDto
    {
        public string AccountId { get; set; }
    }
}
