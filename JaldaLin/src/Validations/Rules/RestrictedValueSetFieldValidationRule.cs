/*
 * Limits a named field to a set of allowed values, each paired with a display name. The
 * constructor stores the array reference as passed and accepts null.
 */
namespace JaldaLin.Validations.Rules
{
    using System.Runtime.Serialization;

    [DataContract]
    public class RestrictedValueSetFieldValidationRule : FieldValidationRule
    {
        public RestrictedValueSetFieldValidationRule(string fieldName, ValidationValueDescriptor[] valueDescriptors, string message = null) : base(fieldName, message)
        {
            ValueDescriptors = valueDescriptors;
        }

        [DataMember]
        public ValidationValueDescriptor[] ValueDescriptors { get; private set; }
    }
}
