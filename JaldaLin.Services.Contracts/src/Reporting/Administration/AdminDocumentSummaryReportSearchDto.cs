using JaldaLin.Services.Contracts.General;
using JaldaLin.Services.Contracts.IndexMetadata;

namespace JaldaLin.Services.Contracts.Reporting.Administration
{
    public class AdminDocumentSummaryReportSearchDto : PaginatedSearchDto
    {
        public GroupByDocumentIndex[] GroupBy { get; set; }

        public OrderByDocumentIndex[] OrderBy { get; set; }

        /// <summary>
        /// If empty, assumed to be 'all' document states
        /// </summary>
        public string DocumentStateId { get; set; }
    }
}
