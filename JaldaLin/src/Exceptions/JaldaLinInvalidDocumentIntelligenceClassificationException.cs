using System;

namespace JaldaLin.Exceptions
{
    public class JaldaLinInvalidDocumentIntelligenceClassificationException: JaldaLinBaseException
    {
        public JaldaLinInvalidDocumentIntelligenceClassificationException() : this(null) { }

        public JaldaLinInvalidDocumentIntelligenceClassificationException(string message) : this(message, null) { }

        /// <summary>
        /// A null message becomes the same default text as JaldaLinInvalidRequestException, which
        /// this type does not derive from.
        /// </summary>
        public JaldaLinInvalidDocumentIntelligenceClassificationException(string message, Exception innerException) : base(message ?? "Invalid request.", innerException) { }
    }
}
