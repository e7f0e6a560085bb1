/*
 * Exception that carries a message and an inner exception, and records the id of the related
 * document for callers.
 */
using System;

namespace JaldaLin.Exceptions
{
   public class JaldaLinTransientFileException : JaldaLinBaseException
   {
      public string DocumentId { get; }
      
      public JaldaLinTransientFileException(string message, Exception innerException, string documentId)
         : base(message, innerException)
      {
         DocumentId = documentId;
      }
   }
}
