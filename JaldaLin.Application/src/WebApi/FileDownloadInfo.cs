namespace JaldaLin.Application.WebApi
{
    /// <summary>
    /// Describes a file the server sends back, as handed to the download stream factory of a request.
    /// </summary>
    public class FileDownloadInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileDownloadInfo"/> class.
        /// </summary>
        /// <param name="fileName">The file name from the response's content disposition.</param>
        /// <param name="fileSize">The content length, when the server sent one.</param>
        public FileDownloadInfo(string fileName, long? fileSize)
        {
            FileName = fileName;
            FileSize = fileSize;
        }

        /// <summary>
        /// Gets the file name suggested by the server.
        /// </summary>
        public string FileName { get; }

        /// <summary>
        /// Gets the file size in bytes, when known.
        /// </summary>
        public long? FileSize { get; }
    }
}
