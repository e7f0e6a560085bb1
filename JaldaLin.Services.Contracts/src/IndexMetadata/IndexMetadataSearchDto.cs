/*
 * Empty base for index metadata searches; DocumentStateIndexMetadataSearchDto adds the concrete
 * criteria.
 */
namespace JaldaLin.Services.Contracts.IndexMetadata
{
    public class IndexMetadataSearchDto
    {
    }
}
