/*
 * Describes a shareable link to one document: its URL, access requirements, optional type and
 * expiry, password, one-time access, and PDF conversion.
 */
using System;

namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class DocumentLinkDto
  {
    public string DocumentLinkId { get; set; }

    public string DocumentId { get; set; }

    public bool IsAuthenticationRequired { get; set; }

    public bool IsLinkPasswordProtected { get; set; }

    public bool IsBrowserPreviewable { get; set; }

    public string LinkUrl { get; set; }

    /// <summary>
    /// Nullable, and DocumentLinkType starts at 1, so no named link type maps to zero.
    /// </summary>
    public DocumentLinkType? LinkType { get; set; }

    public DateTimeOffset? ExpirationDate { get; set; }

    public string Password { get; set; }

    public bool IsLimitedToOneTimeAccess { get; set; }

    public bool IsDocumentConvertedToPdf { get; set; }
  }
}
