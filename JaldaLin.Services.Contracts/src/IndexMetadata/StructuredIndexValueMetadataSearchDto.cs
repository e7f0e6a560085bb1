/*
 * Structured value search criteria by index, document state and a DocumentAccessRight that is
 * nullable, so it can be left unset.
 */
using JaldaLin.Services.Contracts.Security;

namespace JaldaLin.Services.Contracts.IndexMetadata
{
    public class StructuredIndexValueMetadataSearchDto
    {
        public string IndexId { get; set; }

        public string DocumentStateId { get; set; }

        public DocumentAccessRight? DocumentAccessRight { get; set; }
    }
}
