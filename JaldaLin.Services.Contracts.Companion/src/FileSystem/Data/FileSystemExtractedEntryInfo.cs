/*
 * Describes one file system entry: its kind, name, size, two timestamps and attributes.
 */
using System;
using System.IO;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Data
{
    public class FileSystemExtractedEntryInfo
    {
        public bool IsDirectory { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// A long, so sizes above the int range of about 2.1 billion bytes fit.
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// DateTimeOffset keeps the UTC offset along with the time.
        /// </summary>
        public DateTimeOffset CreatedDate { get; set; }

        public DateTimeOffset LastModifiedDate { get; set; }

        /// <summary>
        /// Attributes are held as an array of separate FileAttributes values rather than as one
        /// combined flags value.
        /// </summary>
        public FileAttributes[] Attributes { get; set; }
    }
}
