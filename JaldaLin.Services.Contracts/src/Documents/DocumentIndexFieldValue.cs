/*
 * Wraps one index value typed as object, so values of any type fit.
 */
namespace JaldaLin.Services.Contracts.Documents
{
    public class DocumentIndexFieldValue
    {
        public object Value { get; set; }
    }
}
