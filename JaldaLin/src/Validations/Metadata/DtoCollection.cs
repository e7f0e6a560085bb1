/*
 * Wraps an array of items with paging counts for serialization. One constructor treats the whole
 * list as a single page, the other derives the page count from the total and the page size. Null
 * item sequences become empty arrays, and all properties are fixed once constructed.
 */
namespace JaldaLin.Validations.Metadata
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract(Name = "DtoCollection")]
    public class DtoCollection<T>
    {
        public DtoCollection()
            : this(Enumerable.Empty<T>())
        {
        }

        public DtoCollection(IEnumerable<T> nonPagedItems)
        {
            // Copying to an array fixes the items, so TotalItemCount always equals Items.Length
            // here, with PageIndex 0 and PageCount 1.
            Items = nonPagedItems?.ToArray() ?? Array.Empty<T>();
            TotalItemCount = Items.Length;
            PageIndex = 0;
            PageCount = 1;
        }

        public DtoCollection(IEnumerable<T> pagedItems, long totalItemCount, int pageIndex, int pageSize)
        {
            // This is ceiling division: 25 items with page size 10 give (25 + 9) / 10 = 3 pages,
            // while 0 items give 0. A page size below 1 gives 1 page.
            var pageCount = pageSize < 1 ? 1 : (totalItemCount + pageSize -1) / pageSize;

            Items = pagedItems?.ToArray() ?? Array.Empty<T>();
            TotalItemCount = totalItemCount;
            PageIndex = pageIndex;
            PageCount = pageCount;
        }

        [DataMember]
        public T[] Items { get; private set; }

        [DataMember]
        public long TotalItemCount { get; private set; }

        [DataMember]
        public long PageIndex { get; private set; }

        [DataMember]
        public long PageCount { get; private set; }
    }
}
