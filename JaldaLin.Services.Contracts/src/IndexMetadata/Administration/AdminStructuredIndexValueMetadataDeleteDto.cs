/*
 * Names a replacement structured index value for a delete request.
 */
namespace JaldaLin.Services.Contracts.IndexMetadata.Administration
{
    public class AdminStructuredIndexValueMetadataDeleteDto
    {
        public string ReplacementStructuredIndexValueId { get; set; }
    }
}
