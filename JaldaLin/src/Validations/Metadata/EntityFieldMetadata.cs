/*
 * Describes one entity field for serialization: its display name, its field type and the
 * validation rules that apply to it.
 */
namespace JaldaLin.Validations.Metadata
{
    using System.Runtime.Serialization;
    using JaldaLin.Validations.Rules;

    [DataContract]
    public class EntityFieldMetadata
    {
        public EntityFieldMetadata(string displayName, EntityFieldType fieldType, ValidationRule[] validationRules)
        {
            FieldType = fieldType;
            ValidationRules = validationRules;
            DisplayName = displayName;
        }

        /// <summary>
        /// Parameterless form leaves every property at its default, so DisplayName and
        /// ValidationRules start out null.
        /// </summary>
        public EntityFieldMetadata()
        { }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public EntityFieldType FieldType { get; set; }

        [DataMember]
        public ValidationRule[] ValidationRules { get; set; }
    }
}
