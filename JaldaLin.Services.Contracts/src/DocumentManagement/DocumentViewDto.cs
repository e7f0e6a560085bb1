/*
 * Wraps a document with the status and error message of its last active state transition.
 */
using JaldaLin.Serialization;
using JaldaLin.Services.Contracts.DocumentIndexes;
using JaldaLin.Services.Contracts.Documents;
using JaldaLin.Services.Contracts.Users;
using Newtonsoft.Json;

namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class DocumentViewDto
  {
    public DocumentDto Document { get; set; }

    /// <summary>
    /// Reads as None when no status is set, because None is the enum's zero value.
    /// </summary>
    public ActiveDocumentStateTransitionStatus LastActiveTransitionStatus { get; set; }

    public string LastActiveTransitionErrorMessage { get; set; }
  }
}
