/*
 * Lists one document's access rights as an array of DocumentAccessRight values rather than as a
 * single combined value.
 */
using JaldaLin.Services.Contracts.Security;

namespace JaldaLin.Services.Contracts.Documents
{
    public class DocumentComputedAccessRightsDto
    {
        public string DocumentId { get; set; }

        public DocumentAccessRight[] AccessRights { get; set; }
    }
}
