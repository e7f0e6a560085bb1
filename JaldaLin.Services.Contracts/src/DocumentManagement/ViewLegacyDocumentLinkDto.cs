/*
 * Obsolete link request keyed by an integer document id, unlike the string ids used elsewhere.
 */
using System;

namespace JaldaLin.Services.Contracts.DocumentManagement
{
  [Obsolete("Used for legacy private links; do not use for new links")]
  public class ViewLegacyDocumentLinkDto
  {
    public int DocumentId { get; set; }
  }
}
