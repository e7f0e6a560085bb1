/*
 * Extends IndexMetadataDto with an array of document state strings.
 */
namespace JaldaLin.Services.Contracts.IndexMetadata.Administration
{
    public class AdminIndexMetadataDto : IndexMetadataDto
    {
        public string[] DocumentStates { get; set; }
    }
}
