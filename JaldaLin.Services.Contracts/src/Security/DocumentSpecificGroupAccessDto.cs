/*
 * For one document, lists group entries, each made of a group id and a removal flag.
 */
using JaldaLin.Services.Contracts.DocumentManagement;

namespace JaldaLin.Services.Contracts.Security
{
    public class DocumentSpecificGroupAccessDto
    {
        public string DocumentId { get; set; }

        public DocumentGroupAccess[] GroupAccess { get; set; }
    }
}
