using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JaldaLin.Validations;

namespace JaldaLin.IO
{
    /// <summary>
    /// Combined stream of multiple supplied streams
    /// </summary>
    public class CombinedReadOnlyStream : Stream
    {
        /// <summary>
        /// Streams are read in array order, each from wherever its own position currently stands.
        /// </summary>
        private readonly Stream[] _streams;
        /// <summary>
        /// Index of the stream the last read touched. Read only ever moves it forward.
        /// </summary>
        private int _currentStreamIndex;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="streams">Streams to combine</param>
        public CombinedReadOnlyStream(IEnumerable<Stream> streams)
        {
            Requires.NotNull(streams, nameof(streams));
            // ToArray takes the sequence once, so a lazy enumerable is not evaluated again by the
            // checks below.
            _streams = streams.ToArray();
            Requires.Argument(_streams.Length != 0, nameof(streams), "At least one stream needs to be provided");
            Requires.Argument(_streams.All(stream => stream.CanRead),
                nameof(streams), "One of the streams provided is not readable.");
        }

        /// <summary>When overridden in a derived class, gets a value indicating whether the current stream supports reading. </summary>
        /// <returns>true if the stream supports reading; otherwise, false.</returns>
        public override bool CanRead { get; } = true;

        /// <summary>When overridden in a derived class, gets the position within the current stream. </summary>
        /// <returns>The current position within the stream.</returns>
        /// <exception cref="T:System.IO.IOException">An I/O error occurs.</exception>
        /// <exception cref="T:System.NotSupportedException">The stream does not support seeking. </exception>
        /// <exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed. </exception>
        public override long Position
        {
            // Sums the positions of the streams up to and including the current one; later streams
            // are not counted. Example: with streams of 10 and 5 bytes, after reading 12 bytes the
            // index is 1 and the positions are 10 and 2, giving 12.
            get { return _streams.Where((stream, streamIndex) => streamIndex <= _currentStreamIndex).Sum(stream => stream.Position); }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(Position), "Position cannot be negative.");
                }

                Seek(value, SeekOrigin.Begin);
            }
        }

        /// <summary>When overridden in a derived class, gets the length in bytes of the stream. </summary>
        /// <returns>A long value representing the length of the stream in bytes.</returns>
        /// <exception cref="T:System.NotSupportedException">A class derived from Stream does not support seeking. </exception>
        /// <exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed. </exception>
        public override long Length
        {
            // Requires every stream to report its Length.
            get { return _streams.Sum(stream => stream.Length); }
        }

        /// <summary>When overridden in a derived class, gets a value indicating whether the current stream supports seeking. </summary>
        /// <returns>true if the stream supports seeking; otherwise, false.</returns>
        public override bool CanSeek { get; }

        /// <summary>When overridden in a derived class, gets a value indicating whether the current stream supports writing. </summary>
        /// <returns>true if the stream supports writing; otherwise, false.</returns>
        public override bool CanWrite { get; }

        /// <summary>
        /// When overridden in a derived class, reads a sequence of bytes from the current stream and advances the position within the stream by the number of bytes read.
        /// </summary>
        /// <returns>
        /// The total number of bytes read into the buffer. This might be less than the number of bytes requested if that number of bytes are not currently available, or zero if the end of the stream is reached.
        /// </returns>
        /// <param name="buffer">An array of bytes. When this method returns, the buffer contains the specified byte array with the values between offset and (offset + count - 1) replaced by the bytes read from the current source. </param>
        /// <param name="offset">The zero-based byte offset in buffer at which to begin storing the data read from the current stream. </param>
        /// <param name="count">The maximum number of bytes to be read from the current stream. </param>
        /// <exception cref="T:System.ArgumentException">The sum of offset and count is larger than the buffer length. </exception>
        /// <exception cref="T:System.ArgumentNullException">buffer is null. </exception>
        /// <exception cref="T:System.ArgumentOutOfRangeException">offset or count is negative. </exception>
        /// <exception cref="T:System.IO.IOException">An I/O error occurs.</exception>
        /// <exception cref="T:System.NotSupportedException">The stream does not support reading. </exception>
        /// <exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed. </exception>
        public override int Read(byte[] buffer, int offset, int count)
        {
            // Fills the buffer across stream boundaries: when one stream reaches its end (returns 0
            // bytes), reading goes on with the next stream at the advanced offset. Example: count 8
            // over streams holding 3 and 10 bytes reads 3 from the first and 5 from the second.
            // Returns 0 when every stream is exhausted, and at once when count is 0. Buffer
            // arguments are checked only by the inner streams.
            int bytesRead = 0;

            for (int index = _currentStreamIndex;
                index < _streams.Length && count > 0;
                )
            {
                var stream = _streams[index];
                // Record the stream being read so that Position and Flush refer to it.
                _currentStreamIndex = index;
                int streamBytesRead = stream.Read(buffer, offset, count);
                if (streamBytesRead == 0)
                {
                    index++;
                }
                offset += streamBytesRead;
                count -= streamBytesRead;
                bytesRead += streamBytesRead;
            }

            return bytesRead;
        }

        /// <summary>
        /// When overridden in a derived class, clears all buffers for this stream and causes any buffered data to be written to the underlying device.
        /// </summary>
        /// <exception cref="T:System.IO.IOException">An I/O error occurs.</exception>
        public override void Flush()
        {
            // Only the current stream is flushed.
            _streams[_currentStreamIndex].Flush();
        }

        /// <summary>
        /// When overridden in a derived class, sets the position within the current stream.
        /// </summary>
        /// <returns>
        /// The new position within the current stream.
        /// </returns>
        /// <param name="offset">A byte offset relative to the origin parameter. </param>
        /// <param name="origin">A value of type <see cref="T:System.IO.SeekOrigin"/> indicating the reference point used to obtain the new position.</param>
        /// <exception cref="T:System.IO.IOException">An I/O error occurs.</exception>
        /// <exception cref="T:System.NotSupportedException">The stream does not support seeking, such as if the stream is constructed from a pipe or console output. </exception>
        /// <exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed. </exception>
        public override long Seek(long offset, SeekOrigin origin)
        {
            // Seeking is never supported, which matches CanSeek staying false.
            throw new NotSupportedException("Seeking is not supported by this type of stream.");
        }

        /// <summary>
        /// When overridden in a derived class, sets the length of the current stream.
        /// </summary>
        /// <param name="value">The desired length of the current stream in bytes. </param>
        /// <exception cref="T:System.IO.IOException">An I/O error occurs.</exception>
        /// <exception cref="T:System.NotSupportedException">The stream does not support both writing and seeking, such as if the stream is constructed from a pipe or console output. </exception>
        /// <exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed. </exception>
        public override void SetLength(long value)
        {
            throw new NotSupportedException("Setting the length of this type of stream is not supported.");
        }

        /// <summary>
        /// When overridden in a derived class, writes a sequence of bytes to the current stream and advances the current position within this stream by the number of bytes written.
        /// </summary>
        /// <param name="buffer">An array of bytes. This method copies count bytes from buffer to the current stream. </param>
        /// <param name="offset">The zero-based byte offset in buffer at which to begin copying bytes to the current stream. </param>
        /// <param name="count">The number of bytes to be written to the current stream. </param>
        /// <exception cref="T:System.ArgumentException">The sum of offset and count is greater than the buffer length. </exception>
        /// <exception cref="T:System.ArgumentNullException">buffer is null. </exception>
        /// <exception cref="T:System.ArgumentOutOfRangeException">offset or count is negative. </exception>
        /// <exception cref="T:System.IO.IOException">An I/O error occurs.</exception>
        /// <exception cref="T:System.NotSupportedException">The stream does not support writing. </exception>
        /// <exception cref="T:System.ObjectDisposedException">Write(Byte[], Int32, Int32) was called after the stream was closed. </exception>
        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException("Writing in this type of stream is not supported.");
        }
    }
}
