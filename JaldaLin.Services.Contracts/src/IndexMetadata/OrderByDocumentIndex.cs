/*
 * Pairs a document index name with the SortDirection used to order by it.
 */
using JaldaLin.Services.Contracts.General;

namespace JaldaLin.Services.Contracts.IndexMetadata
{
    public class OrderByDocumentIndex
    {
        public string DocumentIndexName { get; set; }
        public SortDirection Direction { get; set; }
    }
}
