/*
 * Search criteria naming the documents whose computed access rights are requested.
 */
namespace JaldaLin.Services.Contracts.Documents
{
    public class DocumentComputedAccessRightsSearchDto
    {
        public string[] DocumentIds { get; set; }
    }
}
