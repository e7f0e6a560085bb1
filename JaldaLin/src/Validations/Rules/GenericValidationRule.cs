/*
 * A rule that holds only a message and names no field.
 */
namespace JaldaLin.Validations.Rules
{
    public class GenericValidationRule : ValidationRule
    {
        public GenericValidationRule(string message) : base(message) { }
    }
}
