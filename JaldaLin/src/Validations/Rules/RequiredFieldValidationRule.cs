/*
 * Declares a required-field rule type that adds no members of its own to the base field validation
 * rule.
 */
using JaldaLin.Validations.Rules;

namespace JaldaLin.Validations.Rules
{
    public class RequiredFieldValidationRule : FieldValidationRule
    {
        /// <summary>
        /// Omitting the message passes null to the base constructor along with the field name.
        /// </summary>
        public RequiredFieldValidationRule(string fieldName, string message = null) : base(fieldName, message)
        {
        }
    }
}
