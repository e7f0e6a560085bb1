/*
 * Administrative subclass of StructuredIndexValueMetadataDto that adds no members.
 */
namespace JaldaLin.Services.Contracts.IndexMetadata.Administration
{
    public class AdminStructuredIndexValueMetadataDto : StructuredIndexValueMetadataDto
    {
    }
}
