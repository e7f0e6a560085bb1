/*
 * Describes a document's file, its timestamps, its newest comment and its index values.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
    using System;
    using System.Collections.Generic;

    public class DocumentDto
    {
        public int DocumentId { get; set; }
        public string FileName { get; set; }
        public long FileSize { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime ModificationDate { get; set; }
        /// <summary>
        /// Nullable, so it stays null when no deletion date has been set.
        /// </summary>
        public DateTime? DateDeleted { get; set; }
        public DocumentCommentDto LatestComment { get; set; }
        /// <summary>
        /// Keyed by string, each entry wraps one value held as an object, so its runtime type
        /// varies from entry to entry.
        /// </summary>
        public Dictionary<string, DocumentIndexFieldValueDto> IndexValues { get; set; }
    }
}
