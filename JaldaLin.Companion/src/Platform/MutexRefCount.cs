/*
 * Holds a Mutex together with a mutable reference count that starts at one, so callers can track
 * how many users share that mutex.
 */
using System.Threading;

using JaldaLin.Validations;

namespace JaldaLin.Companion.Platform
{
    internal sealed class MutexRefCount
    {
        public MutexRefCount (Mutex mutex)
        {
            Requires.NotNull (mutex, nameof (mutex));
            Mutex = mutex;
            // A new instance already counts one reference.
            RefCount = 1;
        }

        public Mutex Mutex
        {
            get;
        }

        public int RefCount
        {
            get;
            set;
        }
    }
}
