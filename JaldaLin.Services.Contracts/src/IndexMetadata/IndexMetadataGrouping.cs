/*
 * Plain data holder pairing an index metadata id with an IndexMetadataType value.
 */
using System;

namespace JaldaLin.Services.Contracts.IndexMetadata
{
    public class IndexMetadataGrouping
    {
        public Int32 IndexMetadataId { get; set; }
        public IndexMetadataType MetadataIndexType { get; set; }
    }
}
