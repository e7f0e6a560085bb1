/*
 * Describes an index field's metadata, covering display, search, autocomplete and data-type
 * settings. StructuredIndexValueDto lists the values a structured field carries. Both classes
 * override ToString to give a short readable label.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
    using System;

    public class DocumentIndexDto
    {
        public int IndexMetadataId { get; set; }
        public string TableName { get; set; }
        public string FieldName { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string FormatString { get; set; }
        public int DefaultDisplayOrder { get; set; }
        public bool VisibleInSearchResults { get; set; }
        public bool SortableInSearchResults { get; set; }
        public bool VisibleInSearchBox { get; set; }
        public bool VisibleInThumbnailView { get; set; }
        public string FieldCode { get; set; }
        public bool UseSearchQualifier { get; set; }
        public int DefaultSearchQualifier { get; set; }
        public bool AutocompleteEnabled { get; set; }
        public bool AutocompleteShowDropdown { get; set; }
        public Decimal AutocompleteDelay { get; set; }
        public int AutocompleteResultLimit { get; set; }
        public int AutocompleteMinChars { get; set; }
        public int FieldPriority { get; set; }
        public string DefaultValue { get; set; }
        public bool IsStructuredIndexField { get; set; }
        public bool IsDocumentType { get; set; }
        public string DataType { get; set; }
        /// <summary>
        /// May be null when no maximum length is given.
        /// </summary>
        public int? MaxLength { get; set; }
        public bool Nullable { get; set; }
        /// <summary>
        /// Values listed for a structured field, each flagged active or not.
        /// </summary>
        public StructuredIndexValueDto[] StructuredValues { get; set; }

        public override string ToString()
        {
            // Gives FieldName(DataType), so FieldName "Amount" with DataType "decimal" yields
            // "Amount(decimal)". A null part formats as empty text, so a missing DataType gives
            // "Amount()".
            return String.Format("{0}({1})", FieldName, DataType);
        }
    }

    public class StructuredIndexValueDto
    {
        public int StructuredIndexValueId { get; set; }
        public string IndexFieldValue { get; set; }
        public bool IsActive { get; set; }

        public override string ToString()
        {
            // Returns the raw value text, which is null if IndexFieldValue was never set.
            return IndexFieldValue;
        }
    }
}
