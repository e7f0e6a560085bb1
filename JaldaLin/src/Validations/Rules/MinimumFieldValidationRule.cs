/*
 * A lower bound for a named field. TargetValue is an untyped object, and no comparison is done
 * here.
 */
namespace JaldaLin.Validations.Rules
{
    using System.Runtime.Serialization;

    [DataContract]
    public class MinimumFieldValidationRule : FieldValidationRule
    {
        public MinimumFieldValidationRule(string fieldName, object val, string errorMessage = null)
            : base(fieldName, errorMessage)
        {
            TargetValue = val;
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        [DataMember]        
        public object TargetValue { get; private set; }
    }
}
