/*
 * Abstract base that gives searches a page index and a page size, both zero until set.
 */
namespace JaldaLin.Services.Contracts.General
{
    public abstract class PaginatedSearchDto
    {
        public int PageIndex { get; set; }

        public int PageSize { get; set; }
    }
}
