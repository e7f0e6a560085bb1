using System;

namespace JaldaLin.Application.Exceptions
{
    /// <summary>
    /// Represents an exception thrown when calling the API for download operations and the stream provided is not valid
    /// together with the information with production of the download.
    /// </summary>
    [Serializable]
    internal class JaldaLinDownloadInvalidStreamException : JaldaLin.Exceptions.JaldaLinBaseException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JaldaLinDownloadInvalidStreamException"/> class.
        /// </summary>
        public JaldaLinDownloadInvalidStreamException()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JaldaLinDownloadInvalidStreamException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public JaldaLinDownloadInvalidStreamException(string message)
            : this(message, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JaldaLinDownloadInvalidStreamException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public JaldaLinDownloadInvalidStreamException(string message, Exception innerException)
            : base(message ?? "An invalid stream was provided for a file download.", innerException)
        {
        }

        /// <summary>
        /// Gets or sets the optional file name hint.
        /// </summary>
        public string FileNameHint { get; set; }

        /// <summary>
        /// Gets or sets the optional file name size.
        /// </summary>
        public long? FileSize { get; set; }
    }
}
