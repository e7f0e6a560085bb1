/*
 * Serializable container that maps field paths to their field metadata, with the dictionary
 * created empty by the constructor and replaceable only inside the class.
 */
namespace JaldaLin.Validations.Metadata
{
  using System.Collections.Generic;
  using System.Runtime.Serialization;

  using Newtonsoft.Json;

  using JaldaLin.Serialization;

  [DataContract(Name = "EntityMetadata")]
  public class EntityMetadata
  {
    /// <summary>
   ///  Class instance constructor
    /// </summary>
    public EntityMetadata()
    {
      // Starts empty so callers can add entries by key without a null check.
      this.Fields = new Dictionary<string, EntityFieldMetadata>();
    }

    [DataMember]
    [JsonConverter(typeof(JaldaLinJsonWordCamelCaseConverter))]
    public Dictionary<string, EntityFieldMetadata> Fields { get; private set; }
  }
}
