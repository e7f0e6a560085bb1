/*
 * A temporary file record tied to an account id, with its file name, creation time, a nullable
 * purge time and a link URL.
 */
using System;

namespace JaldaLin.Services.Contracts.TransientFile
{
    public class TransientFileDto
    {
        public string TransientFileId { get; set; }

        public string AccountId { get; set; }

        public string FileName { get; set; }

        public DateTimeOffset CreationDate { get; set; }

        public DateTimeOffset? PurgeDate { get; set; }

        public string LinkUrl { get; set; }
    }
}
