/*
 * Sends any non-generic message context asynchronously through one method.
 */
using System.Threading.Tasks;

namespace JaldaLin.Companion.MessageHandling
{
    public interface IGlobalInterProcessMessageClient
    {
        Task SendMessageAsync(IReadOnlyMessageContext ipcMessage);
    }
}
