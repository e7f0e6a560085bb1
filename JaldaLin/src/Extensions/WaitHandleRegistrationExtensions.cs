/*
 * Wraps a WaitHandle in a WaitHandleRegistration; ToTask rejects null handles before constructing
 * it.
 */
using System.Threading;
using JaldaLin.Validations;

namespace JaldaLin.Extensions
{
    public static class WaitHandleRegistrationExtensions
    {
        public static WaitHandleRegistration ToTask(this WaitHandle waitHandle)
        {
            Requires.NotNull(waitHandle, nameof(waitHandle));

            return new WaitHandleRegistration(waitHandle);
        }
    }
}
