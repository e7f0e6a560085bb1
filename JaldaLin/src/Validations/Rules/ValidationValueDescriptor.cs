/*
 * One allowed value for a restricted value set. The untyped value is paired with the text to show
 * for it.
 */
namespace JaldaLin.Validations.Rules
{
    using System.Runtime.Serialization;

    [DataContract]
    public class ValidationValueDescriptor
    {
        public ValidationValueDescriptor(object value, string displayName)
        {
            Value = value;
            DisplayName = displayName;
        }

        [DataMember]
        public object Value { get; set; }

        [DataMember]
        public string DisplayName { get; set; }
    }
}
