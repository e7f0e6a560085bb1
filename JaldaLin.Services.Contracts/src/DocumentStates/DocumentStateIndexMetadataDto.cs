/*
 * Extends IndexMetadataDto with one index's settings within a document state: the state
 * identifier, a required flag, and separate view, search, edit and hide switches for the documents
 * grid, the metadata editor and the index browser.
 */
using JaldaLin.Services.Contracts.IndexMetadata;

namespace JaldaLin.Services.Contracts.DocumentStates
{
    public class DocumentStateIndexMetadataDto : IndexMetadataDto
    {
        public string DocumentStateId { get; set; }

        public bool IsRequired { get; set; }

        public bool IsViewableInDocumentsGrid { get; set; }

        public bool IsSearchableInDocumentsGrid { get; set; }

        public bool IsViewableInMetadataEditor { get; set; }

        public bool IsEditableInMetadataEditor { get; set; }

        public bool IsHiddenInMetadataEditorWhenSecurityPermits { get; set; }

        public bool IsViewableInIndexBrowser { get; set; }

        public bool IsIndexValueDisplayedAsErrorInDocumentsGrid { get; set; }

        /// <summary>
        /// Nullable, so an unset order can be told apart from position zero.
        /// </summary>
        public int? IndexBrowserFieldOrder { get; set; }
    }
}
