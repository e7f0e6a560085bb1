/*
 * A non-serializable message context holding two completion sources, one for dispatch to the host
 * and one for the browser, each created in the constructor and never replaced.
 */
using System.Threading.Tasks;
using JaldaLin.Services.Contracts.Companion.General.Contexts;

namespace JaldaLin.Companion.Contexts
{
    public class ProcessingStageMessageContext : MessageContext, INonSerializableMessageContext
    {
        public ProcessingStageMessageContext()
        {
            // RunContinuationsAsynchronously keeps code awaiting this task from running inline on
            // the thread that completes it.
            DispatchedToBrowserTaskSource = new TaskCompletionSource<bool>(
                TaskCreationOptions.RunContinuationsAsynchronously
            );

            DispatchedToHostTaskSource = new TaskCompletionSource<bool>(
                TaskCreationOptions.RunContinuationsAsynchronously
            );
        }

        public TaskCompletionSource<bool> DispatchedToHostTaskSource { get; }

        public TaskCompletionSource<bool> DispatchedToBrowserTaskSource { get; }
    }
}
