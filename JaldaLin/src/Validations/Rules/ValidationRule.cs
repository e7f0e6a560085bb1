/*
 * Root of the rule types shown. Message may be null, because every derived constructor defaults it
 * to null.
 */
namespace JaldaLin.Validations.Rules
{
    using System.Runtime.Serialization;

    [DataContract]
    public class ValidationRule
    {
        public ValidationRule(string message)
        {
            Message = message;
        }

        [DataMember]
        public string Message { get; set; }
    }
}
