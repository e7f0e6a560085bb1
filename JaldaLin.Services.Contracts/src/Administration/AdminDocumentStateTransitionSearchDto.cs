/*
 * Filters administrator transition lookups by source and destination document state identifiers,
 * each held as a string.
 */
using JaldaLin.Serialization;
using JaldaLin.Services.Contracts.Documents;
using Newtonsoft.Json;

namespace JaldaLin.Services.Contracts.Administration
{
  public class AdminDocumentStateTransitionSearchDto
  {
    public string SourceDocumentStateId { get; set; }

    public string DestinationDocumentStateId { get; set; }
  }
}
