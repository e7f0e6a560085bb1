/*
 * Holds an array of document strings together with a single DocumentMetadata object.
 */
using JaldaLin.Services.Contracts.Documents;

namespace JaldaLin.Services.Contracts.DocumentManagement
{
    public class CopyDocumentsDto
    {
        public string[] Documents { get; set; }

        public DocumentMetadata DocumentMetadata { get; set; }
    }
}
