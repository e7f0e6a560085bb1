using System.Security.Cryptography;

namespace JaldaLin.Cryptography
{
    /// <summary>
    /// CRC-32C (Castagnoli, reflected polynomial 0x82F63B78) as a HashAlgorithm; the 4-byte hash
    /// is written most significant byte first when bigEndianHash is set.
    /// </summary>
    public sealed class JaldaLinCrc32CHashAlgorithm : HashAlgorithm
    {
        private static readonly uint[] Table = CreateTable();
        private readonly bool _bigEndianHash;
        private uint _crc;

        public JaldaLinCrc32CHashAlgorithm(bool bigEndianHash)
        {
            _bigEndianHash = bigEndianHash;
            HashSizeValue = 32;
            Initialize();
        }

        public override void Initialize()
        {
            _crc = uint.MaxValue;
        }

        protected override void HashCore(byte[] array, int ibStart, int cbSize)
        {
            for (var i = ibStart; i < ibStart + cbSize; i++)
                _crc = Table[(_crc ^ array[i]) & 0xFF] ^ (_crc >> 8);
        }

        protected override byte[] HashFinal()
        {
            var value = ~_crc;
            var bytes = new[] { (byte)value, (byte)(value >> 8), (byte)(value >> 16), (byte)(value >> 24) };
            if (_bigEndianHash)
                System.Array.Reverse(bytes);
            return bytes;
        }

        private static uint[] CreateTable()
        {
            var table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                var entry = i;
                for (var bit = 0; bit < 8; bit++)
                    entry = (entry & 1) != 0 ? (entry >> 1) ^ 0x82F63B78u : entry >> 1;
                table[i] = entry;
            }
            return table;
        }
    }
}
