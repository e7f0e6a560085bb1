/*
 * A TransientFileDto extended with a document state id plus the group-by and order-by index lists
 * of a document summary export.
 */
using JaldaLin.Services.Contracts.IndexMetadata;
using JaldaLin.Services.Contracts.TransientFile;

namespace JaldaLin.Services.Contracts.Reporting.Administration
{
    public class AdminDocumentSummaryExportTransientFileDto : TransientFileDto
    {
        public string DocumentStateId { get; set; }
        public GroupByDocumentIndex[] GroupBy { get; set; }
        public OrderByDocumentIndex[] OrderBy { get; set; }
    }
}
