using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using JaldaLin.Validations;

namespace JaldaLin.Application.WebApi
{
    /// <summary>
    /// The file part of an upload: reads the caller's stream as the request is sent, reporting
    /// upload progress. The stream is not disposed here; its owner disposes it.
    /// </summary>
    internal class FileUploadPullStreamedContent : HttpContent
    {
        private const int BufferSize = 81920;
        private readonly Stream _stream;
        private readonly long _startPosition;
        private readonly InternalWebApiRequestStatus _requestStatus;

        private FileUploadPullStreamedContent(Stream stream, InternalWebApiRequestStatus requestStatus)
        {
            _stream = stream;
            _startPosition = stream.CanSeek ? stream.Position : 0;
            _requestStatus = requestStatus;
        }

        /// <summary>
        /// Creates the "file" form-data part for the given file name and stream, read from its
        /// current position.
        /// </summary>
        public static FileUploadPullStreamedContent Create(string fileName, Stream stream, InternalWebApiRequestStatus requestStatus)
        {
            Requires.NotNullOrEmpty(fileName, nameof(fileName));
            Requires.NotNull(stream, nameof(stream));
            Requires.NotNull(requestStatus, nameof(requestStatus));

            var content = new FileUploadPullStreamedContent(stream, requestStatus);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            content.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
            {
                Name = "\"file\"",
                FileName = "\"" + fileName + "\"",
            };
            return content;
        }

        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            if (_stream.CanSeek)
                _stream.Position = _startPosition;

            TryComputeLength(out var totalBytes);
            var buffer = new byte[BufferSize];
            long sentBytes = 0;
            int readBytes;
            while ((readBytes = await _stream.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
            {
                await stream.WriteAsync(buffer, 0, readBytes).ConfigureAwait(false);
                sentBytes += readBytes;
                await _requestStatus.UploadProgress(sentBytes, _stream.CanSeek ? totalBytes : (long?)null).ConfigureAwait(false);
            }
        }

        protected override bool TryComputeLength(out long length)
        {
            length = _stream.CanSeek ? _stream.Length - _startPosition : 0;
            return _stream.CanSeek;
        }
    }
}
