namespace JaldaLin.Validations.Errors
{
    /// <summary>
    /// The server sent a file but the request gave no stream to write it to.
    /// </summary>
    public class FileDownloadInvalidRequestError : InvalidRequestError
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileDownloadInvalidRequestError"/> class.
        /// </summary>
        public FileDownloadInvalidRequestError()
            : base("The server sent a file but no stream was provided to download it to.", null)
        {
        }

        /// <summary>
        /// Gets or sets the file size, when known.
        /// </summary>
        public long? FileSize { get; set; }

        /// <summary>
        /// Gets or sets the file name suggested by the server.
        /// </summary>
        public string FileNameHint { get; set; }
    }
}
