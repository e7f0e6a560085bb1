/*
 * One allowed key for a restricted key set. It holds only an untyped name.
 */
namespace JaldaLin.Validations.Rules
{
    using System.Runtime.Serialization;

    [DataContract]
    public class ValidationKeyDescriptor
    {
        public ValidationKeyDescriptor(object name)
        {
            Name = name;
        }

        [DataMember]
        public object Name { get; set; }
    }
}
