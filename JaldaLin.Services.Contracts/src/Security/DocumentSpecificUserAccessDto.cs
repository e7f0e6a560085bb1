/*
 * For one document, lists DocumentUserAccess entries.
 */
using JaldaLin.Services.Contracts.DocumentManagement;

namespace JaldaLin.Services.Contracts.Security
{
    public class DocumentSpecificUserAccessDto
    {
        public string DocumentId { get; set; }

        public DocumentUserAccess[] UserAccess { get; set; }
    }
}
