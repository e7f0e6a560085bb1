/*
 * Adds a document state identifier and an optional DocumentAccessRight to the
 * IndexMetadataSearchDto base, which has no members of its own.
 */
using JaldaLin.Services.Contracts.IndexMetadata;
using JaldaLin.Services.Contracts.Security;

namespace JaldaLin.Services.Contracts.DocumentStates
{
    public class DocumentStateIndexMetadataSearchDto : IndexMetadataSearchDto
    {
        public string DocumentStateId { get; set; }

        public DocumentAccessRight? DocumentStateAccessRight { get; set; }
    }
}
