/*
 * Searches the text values of one named index field, optionally scoped to a document state and an
 * access right.
 */
using JaldaLin.Serialization;
using JaldaLin.Services.Contracts.Security;
using Newtonsoft.Json;

namespace JaldaLin.Services.Contracts.DocumentIndexes
{
  public class DocumentIndexFieldTextValueSearchDto
  {
    /// <summary>
    /// The field name passes through a custom converter from JaldaLin.Serialization rather than
    /// being serialized as a plain string.
    /// </summary>
    [JsonConverter(typeof(JaldaLinJsonWordCamelCaseConverter))]
    public string FieldName { get; set; }

    public string SearchValue { get; set; }

    public string DocumentStateId { get; set; }

    public DocumentAccessRight? DocumentStateAccessRight { get; set; }
  }
}
