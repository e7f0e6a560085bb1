/*
 * Adds no members, so it reuses the search fields of IndexMetadataSearchDto as they are.
 */
namespace JaldaLin.Services.Contracts.IndexMetadata.Administration
{
    public class AdminIndexMetadataSearchDto : IndexMetadataSearchDto
    {
    }
}
