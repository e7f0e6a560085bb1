/*
 * Declares one void method that takes a timeout in milliseconds as an int.
 */
namespace JaldaLin.Companion.MessageHandling
{
    public interface IGlobalInterProcessMessageServer
    {
        void StartHandlingIncomingMessages(int timeoutMilliseconds);
    }
}
