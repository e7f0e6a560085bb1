/*
 * Pairs a metadata index id with a SortDirection, as plain data without behavior.
 */
using JaldaLin.Services.Contracts.General;

namespace JaldaLin.Services.Contracts.IndexMetadata
{
    public class IndexMetadataOrdering
    {
        public int MetadataIndexId { get; set; }
        public SortDirection Direction { get; set; }
    }
}
