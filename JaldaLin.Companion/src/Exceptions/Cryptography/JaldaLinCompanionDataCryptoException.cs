/*
 * Root error for cryptographic failures over data. It sits directly under
 * JaldaLinCompanionException and uses the usual three-constructor chain.
 */
using System;

namespace JaldaLin.Companion.Exceptions.Cryptography
{
    public class JaldaLinCompanionDataCryptoException : JaldaLinCompanionException
    {
        public JaldaLinCompanionDataCryptoException() : this(default)
        { }

        public JaldaLinCompanionDataCryptoException(string message) : this(message, default)
        { }

        /// <summary>
        /// A null message becomes the generic cryptographic text.
        /// </summary>
        public JaldaLinCompanionDataCryptoException(string message, Exception innerException) : base(message ?? "A cryptographic error has occured.", innerException)
        { }
    }
}
