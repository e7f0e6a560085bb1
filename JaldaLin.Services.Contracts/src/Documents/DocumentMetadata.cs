using System.Collections.Generic;
using JaldaLin.Serialization;
using Newtonsoft.Json;

namespace JaldaLin.Services.Contracts.Documents
{
    public class DocumentMetadata
    {
        /// <summary>
        /// Keys go through JaldaLinJsonWordCamelCaseConverter, so their JSON spelling can differ
        /// from the dictionary keys in code.
        /// </summary>
        [JsonConverter(typeof(JaldaLinJsonWordCamelCaseConverter))]
        public Dictionary<string, DocumentIndexFieldValue> IndexValues { get; set; } = new Dictionary<string, DocumentIndexFieldValue>();
    }
}
