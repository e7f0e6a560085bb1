/*
 * Wraps one index value as an object of any runtime type.
 */
namespace JaldaLin.Services.Contracts.DocumentManagement
{
    public class DocumentIndexFieldValueDto
    {
        public object Value { get; set; }
    }
}
