using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin.Cryptography
{
    /// <summary>
    /// HMAC-SHA256 fed piece by piece: strings as UTF-8, streams read to their end; FinalHash
    /// closes the computation.
    /// </summary>
    public sealed class JaldaLinProgressiveHmacSha256 : IDisposable
    {
        private readonly HMACSHA256 _hmac;
        private byte[] _finalHash;

        public JaldaLinProgressiveHmacSha256(string secret)
        {
            _hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret ?? throw new ArgumentNullException(nameof(secret))));
        }

        public void Add(string text)
        {
            if (!string.IsNullOrEmpty(text))
                Add(Encoding.UTF8.GetBytes(text), 0, Encoding.UTF8.GetByteCount(text));
        }

        public async Task AddAsync(Stream stream, CancellationToken cancellationToken)
        {
            var buffer = new byte[81920];
            int read;
            while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, cancellationToken).ConfigureAwait(false)) > 0)
                Add(buffer, 0, read);
        }

        public byte[] FinalHash
        {
            get
            {
                if (_finalHash == null)
                {
                    _hmac.TransformFinalBlock(Array.Empty<byte>(), 0, 0);
                    _finalHash = _hmac.Hash;
                }
                return _finalHash;
            }
        }

        public void Dispose()
        {
            _hmac.Dispose();
        }

        private void Add(byte[] data, int offset, int count)
        {
            if (_finalHash != null)
                throw new InvalidOperationException("The hash was already computed.");
            _hmac.TransformBlock(data, offset, count, null, 0);
        }
    }
}
