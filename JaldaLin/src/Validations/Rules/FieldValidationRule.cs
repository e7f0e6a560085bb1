/*
 * Base for rules that target one named field, with an optional message.
 */
namespace JaldaLin.Validations.Rules
{
    using System;
    using System.Runtime.Serialization;
    using JaldaLin.Serialization;
    using Newtonsoft.Json;

    [DataContract]
    public class FieldValidationRule : ValidationRule
    {
        public FieldValidationRule(string fieldName, string message = null) : base(message)
        {
            FieldName = fieldName;
        }

        /// <summary>
        /// Only Newtonsoft.Json applies this converter; DataContract serialization ignores the
        /// attribute.
        /// </summary>
        [DataMember]
        [JsonConverter(typeof(JaldaLinJsonWordCamelCaseConverter))]
        public String FieldName { get; set; }
    }
}
