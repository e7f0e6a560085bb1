/*
 * Describes one document: its identifiers, name and display name, file size, creation and
 * modification times, and an optional purge date.
 */
using System;

namespace JaldaLin.Services.Contracts.Documents
{
    public class DocumentDto
    {
        public string DocumentId { get; set; }

        public string DocumentStateId { get; set; }

        public string DocumentName { get; set; }

        public string DocumentDisplayName { get; set; }

        public long FileSize { get; set; }

        public DateTimeOffset CreationDate { get; set; }

        public DateTimeOffset ModificationDate { get; set; }

        public DateTimeOffset? PurgeDate { get; set; }

        /// <summary>
        /// Initialized to an empty DocumentMetadata, which in turn starts IndexValues as an empty
        /// dictionary, so a new instance can be read without null checks.
        /// </summary>
        public DocumentMetadata DocumentMetadata { get; set; } = new DocumentMetadata();
    }
}
