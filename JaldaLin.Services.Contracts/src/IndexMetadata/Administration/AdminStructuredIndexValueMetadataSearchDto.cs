/*
 * Administrative subclass of StructuredIndexValueMetadataSearchDto that adds no members.
 */
namespace JaldaLin.Services.Contracts.IndexMetadata.Administration
{
    public class AdminStructuredIndexValueMetadataSearchDto : StructuredIndexValueMetadataSearchDto
    {
    }
}
