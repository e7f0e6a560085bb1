/*
 * Names a single document index to group results by.
 */
using JaldaLin.Services.Contracts.General;

namespace JaldaLin.Services.Contracts.IndexMetadata
{
    public class GroupByDocumentIndex
    {
        public string DocumentIndexName { get; set; }
    }
}
