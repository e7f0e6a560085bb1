/*
 * Models a version tree: a root version, the latest versions, and for each node its parent, state,
 * modification date and optional purge date.
 */
using System;
using JaldaLin.Services.Contracts.Accounts;

namespace JaldaLin.Services.Contracts.DocumentManagement
{
  public class DocumentVersionHistoryDto
  {
    public DocumentHistoryVersion[] LatestVersions { get; set; }

    public DocumentHistoryVersion RootVersion { get; set; }
  }

  public class DocumentHistoryVersion
  {
    public string DocumentId { get; set; }

    public string ParentDocumentId { get; set; }

    public string DocumentStateId { get; set; }

    public DateTimeOffset ModificationDate { get; set; }

    public DateTimeOffset? PurgeDate { get; set; }

    /// <summary>
    /// These recursive children form the tree; an unset array is null, so code that walks the tree
    /// should check for null before recursing.
    /// </summary>
    public DocumentHistoryVersion[] ChildVersions { get; set; }
  }
}
