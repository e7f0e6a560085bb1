/*
 * Limits a named field to a set of allowed keys, each given by a descriptor. The constructor
 * stores the array reference as passed and accepts null.
 */
namespace JaldaLin.Validations.Rules
{
    using System.Runtime.Serialization;

    [DataContract]
    public class RestrictedKeySetFieldValidationRule : FieldValidationRule
    {
        public RestrictedKeySetFieldValidationRule(string fieldName, ValidationKeyDescriptor[] keyDescriptors, string message = null) : base(fieldName, message)
        {
            KeyDescriptors = keyDescriptors;
        }

        [DataMember]
        public ValidationKeyDescriptor[] KeyDescriptors { get; private set; }
    }
}
