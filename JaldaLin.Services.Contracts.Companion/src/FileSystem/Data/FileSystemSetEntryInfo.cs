/*
 * Holds a name and an attribute array to apply to an entry.
 */
using System.IO;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Data
{
    public class FileSystemSetEntryInfo
    {
        public string Name { get; set; }

        public FileAttributes[] Attributes { get; set; }
    }
}
