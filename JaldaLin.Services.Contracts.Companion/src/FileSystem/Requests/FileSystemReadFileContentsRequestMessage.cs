/*
 * Request message carrying an optional start position and an optional maximum byte count.
 */
using JaldaLin.Services.Contracts.Companion.General.Requests;

namespace JaldaLin.Services.Contracts.Companion.FileSystem.Requests
{
    public class FileSystemReadFileContentsRequestMessage : RequestMessage
    {
        /// <summary>
        /// Nullable, so "not given" (null) is kept apart from an explicit 0.
        /// </summary>
        public long? Position { get; set; }

        public long? MaxBytesToRead { get; set; }
    }
}
