/*
 * Names one field and says whether sorting on it is descending.
 */
namespace JaldaLin.Services.Contracts.General
{
    public class DefaultFieldSort
    {
        public string FieldName { get; set; }

        public bool IsDescending { get; set; }
    }
}
