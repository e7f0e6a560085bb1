using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace JaldaLin.Multithreading
{
    /// <summary>
    /// An asynchronous producer-consumer pattern implementation.
    /// </summary>
    /// <typeparam name="T">The type of item producer by the producer thread.</typeparam>
    public class AsyncProducerConsumer<T> : IDisposable
    {
        private volatile bool _isDisposed = false;
        /// <summary>
        /// The semaphore starts at zero and is released once per enqueued item, so its count equals
        /// the number of items not yet claimed by a consumer.
        /// </summary>
        private readonly SemaphoreSlim _consumerSemaphore;
        private readonly ConcurrentQueue<T> _items;

        /// <summary>
        /// Initialize a new instance of <see cref="AsyncProducerConsumer{T}"/>.
        /// </summary>
        public AsyncProducerConsumer()
        {
            _consumerSemaphore = new SemaphoreSlim(0);
            _items = new ConcurrentQueue<T>();
        }

        /// <summary>
        /// Returns the number of items in the producer-consumer queue.
        /// </summary>
        public int Count
        {
            get
            {
                AssertNotDisposed();
                return _items.Count;
            }
        }

        /// <summary>
        /// Submit or queues a new item into the producer-consumer queue.
        /// </summary>
        /// <remarks>The item is placed onto the first-in-first-out queue on the producer-consumer.</remarks>
        /// <param name="item">The item to queue.</param>
        public void Enqueue(T item)
        {
            AssertNotDisposed();
            _items.Enqueue(item);
            // Release must follow Enqueue. If it were released first, a woken consumer could find
            // the queue still empty and throw the InvalidOperationException in DequeueAsync.
            _consumerSemaphore.Release();
        }

        /// <summary>
        /// Dequeues an item from the producer-consumer queue, asynchronously waiting
        /// if no item is available at the moment.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>A task, which when awaited, returns the item dequeued from the producer-consumer queue.</returns>
        /// <exception cref="InvalidOperationException">If an unknown state occurs where the retrieval
        /// doesn't work (should not happen).</exception>
        /// <exception cref="OperationCanceledException">If the provided cancellation token requests cancellation.</exception>
        public async Task<T> DequeueAsync(CancellationToken cancellationToken)
        {
            AssertNotDisposed();
            // If the token is cancelled before a slot is taken, no item is consumed and
            // OperationCanceledException propagates. With no further Enqueue and an uncancelled
            // token, this wait does not complete.
            await _consumerSemaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            T item;
            // A successful wait reserves exactly one item, so there is an item here to take.
            if (!_items.TryDequeue(out item))
            {
                throw new InvalidOperationException("The producer-consumer is not functioning correctly and could not retrieve an item.");
            }
            return item;
        }

        /// <summary>
        /// Dispose the producer-consumer queue and any items still contained within
        /// the queue if the item is <see cref="IDisposable"/>.
        /// </summary>
        /// <remarks>Avoid making multiple loops and enumeration over the collection yourself while
        /// the producer-consumer is being concurrently utilized while also disposing. Default disposal logic should
        /// suffice.</remarks>
        public void Dispose()
        {
            if (!_isDisposed)
            {
                // The flag is set before disposal so that later calls to Count, Enqueue and
                // DequeueAsync throw ObjectDisposedException.
                _isDisposed = true;
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Dispose the producer-consumer queue and any items still contained within
        /// the queue if the item is <see cref="IDisposable"/>.
        /// </summary>
        /// <param name="disposing">True if dispose is fired in the <see cref="Dispose()"/> method invocation.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _consumerSemaphore.Dispose();
                // ConcurrentQueue enumerates a snapshot. The items are not removed from the queue,
                // and items that are not IDisposable are skipped.
                foreach (T item in _items)
                {
                    var disposable = item as IDisposable;
                    disposable?.Dispose();
                }
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void AssertNotDisposed()
        {
            if (_isDisposed)
            {
                throw new ObjectDisposedException(GetType().Name + " is already disposed.");
            }
        }
    }
}
