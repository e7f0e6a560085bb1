/*
 * Adds to TransientFileDto the same GroupBy, OrderBy and DocumentStateId properties that the
 * paginated summary search DTO holds, with no extra logic.
 */
using JaldaLin.Services.Contracts.General;
using JaldaLin.Services.Contracts.IndexMetadata;
using JaldaLin.Services.Contracts.TransientFile;

namespace JaldaLin.Services.Contracts.Reporting
{
    public class AdminDocumentSummaryExportTransientFileDto : TransientFileDto
    {
        public GroupByDocumentIndex[] GroupBy { get; set; }
        public OrderByDocumentIndex[] OrderBy { get; set; }
        public string DocumentStateId { get; set; }
    }
}
