/*
 * Holds per-field settings for one index metadata id. Flags cover whether the field is required
 * and where it can be viewed, edited, searched or shown as an error: the metadata editor, the
 * documents grid and the index browser. It also holds system-reserved status, a default value and
 * two nullable ordering numbers.
 */
namespace JaldaLin.Services.Contracts.IndexMetadata.Administration
{
    public class DocumentStateIndexMetadataConfiguration
    {
        public string IndexMetadataId { get; set; }

        public bool IsRequired { get; set; }

        public bool IsViewableInMetadataEditor { get; set; }

        public bool IsEditableInMetadataEditor { get; set; }

        public bool IsViewableInDocumentsGrid { get; set; }

        public bool IsSearchableInDocumentsGrid { get; set; }

        public bool IsViewableInIndexBrowser { get; set; }

        public bool IsIndexValueDisplayedAsErrorInDocumentsGrid { get; set; }

        public bool IsHiddenInMetadataEditorWhenSecurityPermits { get; set; }

        public int? IndexBrowserFieldOrder { get; set; }

        public bool IsSystemReserved { get; set; }

        public string DefaultValue { get; set; }
        
        public int? DefaultDisplayOrder { get; set; }
    }
}
