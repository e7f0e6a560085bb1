/*
 * Describes one index field: its identity and value type, display, barcode and autocomplete
 * settings, a validation pattern with its description, and a default value. It also defines the
 * enum of index value types.
 */
using JaldaLin.Serialization;
using Newtonsoft.Json;

namespace JaldaLin.Services.Contracts.IndexMetadata
{
    public class IndexMetadataDto
    {
        public string IndexId { get; set; }

        /// <summary>
        /// The converter applies to this name string itself, so its JSON spelling can differ from
        /// the value held in code.
        /// </summary>
        [JsonConverter(typeof(JaldaLinJsonWordCamelCaseConverter))]
        public string DocumentIndexName { get; set; }

        public IndexMetadataType IndexMetadataType { get; set; }

        public string DisplayName { get; set; }

        public string BarcodeSymbol { get; set; }

        public bool IsCustomIndex { get; set; }

        public bool IsSystemReserved { get; set; }

        public bool IsStructuredIndex { get; set; }
        public bool IsDocumentTypeIndex { get; set; }

        public bool IsAutoCompleteEnabled { get; set; }

        public int? DisplayOrder { get; set; }
        
        public string RegexPattern { get; set; }
        
        public string RegexPatternDescription { get; set; }

        public bool HideWhenSecurityPermits { get; set; }

        public bool IsAllowedInBarcodeScanningPacketCoverPage { get; set; }

        public bool IsAllowedInBarcodeScanningDocumentCoverPage { get; set; }

        /// <summary>
        /// Declared as object, so values of any type, such as a string or a number, fit here.
        /// </summary>
        public object DefaultValue { get; set; }
    }

    /// <summary>
    /// Unknown is zero, so an IndexMetadataDto with no type set reports Unknown; the real types run
    /// from 1 to 5.
    /// </summary>
    public enum IndexMetadataType
    {
        Unknown = 0,

        Structured = 1,

        Text = 2,

        DateTime = 3,

        Numeric = 4,

        DateOnly = 5
    }
}
