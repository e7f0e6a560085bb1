using JaldaLin.Services.Contracts.Companion.General;

namespace JaldaLin.Companion.MessageHandling
{
   /// <summary>
   /// Defines a global message serializer for converting between message objects and string representation.
   /// </summary>
   public interface IGlobalMessageSerializer
   {
      /// <summary>
      /// Serializes the message into a string.
      /// </summary>
      /// <param name="message">The message object to serialize.</param>
      /// <returns>The serialied string.</returns>
      public string SerializeMessage(IReadOnlyMessageContext message);

      /// <summary>
      /// Deserializes the string into a message object.
      /// </summary>
      /// <param name="serializedMessage">The string to deserialize.</param>
      /// <returns>The deserialized message.</returns>
      public IReadOnlyMessageContext DeserializeMessage(string serializedMessage);
   }
}
