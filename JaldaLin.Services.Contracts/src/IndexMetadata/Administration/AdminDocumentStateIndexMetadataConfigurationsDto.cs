/*
 * Links one document state id to an array of per-field index metadata configuration overrides.
 */
namespace JaldaLin.Services.Contracts.IndexMetadata.Administration
{
    public class AdminDocumentStateIndexMetadataConfigurationsDto
    {
        public string DocumentStateId { get; set; }

        public DocumentStateIndexMetadataConfiguration[] DocumentStateIndexMetadataConfigurationsOverrides { get; set; }
    }
}
