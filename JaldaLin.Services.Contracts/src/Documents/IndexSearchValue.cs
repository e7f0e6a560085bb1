/*
 * One search term; IsExact is nullable yet starts as false, so it holds null only when set to null
 * explicitly.
 */
namespace JaldaLin.Services.Contracts.Documents
{
    public class IndexSearchValue
    {
        public string Value { get; set; }

        public bool? IsExact { get; set; } = false;
    }
}
