/*
 * Pairs a search string with a nullable IsExact flag initialized to false.
 */
using System;

namespace JaldaLin.Services.Contracts.DocumentManagement
{
    public class IndexSearchValue
    {
        public string Value { get; set; }
        public Boolean? IsExact { get; set; } = false;
    }
}
