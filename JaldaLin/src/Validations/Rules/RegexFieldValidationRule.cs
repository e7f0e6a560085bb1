/*
 * A pattern that a named field's value should match. The expression is stored as given and is
 * neither compiled nor checked here.
 */
namespace JaldaLin.Validations.Rules
{
    using System.Runtime.Serialization;

    [DataContract]
    public class RegexFieldValidationRule : FieldValidationRule
    {
        public RegexFieldValidationRule(string fieldName, string regex, string message = null)
            : base(fieldName, message)
        {
            Expression = regex;
        }

        [DataMember]
        public string Expression { get; private set; }
    }
}
