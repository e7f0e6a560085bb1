/*
 * One value of a structured index, tied to its index by identifier, with a default flag and an
 * array of document state strings.
 */
namespace JaldaLin.Services.Contracts.IndexMetadata
{
    public class StructuredIndexValueMetadataDto
    {
        public string StructuredIndexValueId { get; set; }

        public string IndexId { get; set; }

        public string Value { get; set; }

        public bool IsDefault { get; set; }

        public string[] DocumentStates { get; set; }
    }
}
