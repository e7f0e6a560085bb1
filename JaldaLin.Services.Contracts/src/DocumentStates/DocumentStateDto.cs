/*
 * Describes a document state and the feature flags it can carry. The flag enum uses powers of two,
 * so several features can be combined bitwise into one value.
 */
using System;

namespace JaldaLin.Services.Contracts.DocumentStates
{
    public class DocumentStateDto
    {
        public string DocumentStateId { get; set; }
        
        public string Name { get; set; }

        public bool IsSystemReserved { get; set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// An array of flags here, whereas DocumentStateSearchDto takes one nullable combined
        /// value.
        /// </summary>
        public DocumentStateFeatureFlags[] Features { get; set; }

        public string FileTypeRestrictions { get; set; }

        public bool IsNonEmptyIndexMetadataDocumentSearchRequired { get; set; }
    }

    /// <summary>
    /// Bit 1 (value 2) is unassigned: LegacyBarcodeProcessing is 4 and LegacyBatchProcessing is 8,
    /// so the two combined give 12.
    /// </summary>
    [Flags]
    public enum DocumentStateFeatureFlags
    {
        None = 0,

        [Obsolete("This flag has been replaced by a linker table (DocumentStateIndexMetadataConfigurations)")]
        IndexMetadata = 1 << 0,

        LegacyBarcodeProcessing = 1 << 2,

        LegacyBatchProcessing = 1 << 3,

        [Obsolete("This flag is deprecated and will be removed in a future version.")]
        RecycleBin = 1 << 4
    }
}
