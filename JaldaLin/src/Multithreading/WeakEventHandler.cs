using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JaldaLin.Validations;

namespace JaldaLin.Multithreading
{
    /// <summary>
    /// The WeakEventHandler allows dev to define event handler delegates in a thread-safe way
    /// </summary>
    /// <typeparam name="TArgs">The arguments for the event</typeparam>
    public class WeakEventHandler<TArgs>
        where TArgs : System.EventArgs
    {
        /// <summary>
        /// The collection of event handlers
        /// </summary>
        private readonly WeakReferenceTable<System.Delegate, EventHandlerContext> _eventHandlers = new WeakReferenceTable<System.Delegate, EventHandlerContext>();

        /// <summary>
        /// Adds the event handler to the collection of event handlers
        /// </summary>
        /// <param name="handler">The event handler to be called on completion</param>
        public void AddHandler(Func<object, TArgs, CancellationToken, Task> handler)
        {
            Requires.NotNull(handler, nameof(handler));
            // Registering a delegate equal to one already present replaces the earlier entry, so
            // each handler runs once per fire. The table keys on this delegate instance weakly, so
            // the entry lasts only while something else still holds that instance.
            AddOrUpdate(handler, new EventHandlerContext(handler));
        }

        /// <summary>
        /// Adds the event handler to the collection of event handlers
        /// </summary>
        /// <param name="handler">The event handler to be called on completion</param>
        public void AddHandler(EventHandler<TArgs> handler)
        {
            Requires.NotNull(handler, nameof(handler));
            AddOrUpdate(handler, new EventHandlerContext(handler));
        }

        /// <summary>
        /// Removes an event handler from the collection of event handlers
        /// <param name="handler">The event handler to be called on completion</param>
        /// </summary>
        public void RemoveHandler(EventHandler<TArgs> handler)
        {
            Requires.NotNull(handler, nameof(handler));
            Remove(handler);
        }

        /// <summary>
        /// Removes an event handler from the collection of event handlers
        /// <param name="handler">The event handler to be called on completion</param>
        /// </summary>
        public void RemoveHandler(Func<object, TArgs, CancellationToken, Task> handler)
        {
            Requires.NotNull(handler, nameof(handler));
            Remove(handler);
        }

        /// <summary>
        /// Raises the event and fires the task provided for event continuation
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="args">The event arguments</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        public async Task FireAsync(object sender, TArgs args, CancellationToken cancellationToken)
        {
            EventHandlerContext[] eventHandlerContexts;
            // Copy the contexts under the lock so that handlers added or removed while the event
            // runs don't change the set for this call.
            lock (_eventHandlers)
            {
                eventHandlerContexts = _eventHandlers.Values.ToArray();
            }

            // All handlers start together. The task ends when every handler has finished and
            // faults if any of them faulted. With no handlers it completes at once.
            await Task.WhenAll(eventHandlerContexts.Select(handlerContext => handlerContext.FireAsync(sender, args, cancellationToken)));
        }        
        private void Remove(Delegate existingDelegate)
        {
            lock (_eventHandlers)
            {
                // The table matches keys by reference, but Delegate.Equals matches by target and
                // method. The stored instance therefore has to be found by scanning before it can
                // be removed. Keys returns a snapshot, so removing inside this loop is allowed.
                foreach (Delegate key in _eventHandlers.Keys)
                {
                    if (key.Equals(existingDelegate))
                    {
                        _eventHandlers.TryRemove(key);
                    }
                }
            }
        }

        private void AddOrUpdate(Delegate newOrExistingDelegate, EventHandlerContext eventHandlerContext)
        {
            lock (_eventHandlers)
            {
                // TryAdd never replaces an existing value, so any equal delegate is removed first.
                // The lock is re-entrant, so Remove can take it again here.
                Remove(newOrExistingDelegate);
                _eventHandlers.TryAdd(newOrExistingDelegate, eventHandlerContext);
            }
        }
        /// <summary>
        /// Wraps exactly one of the two callback forms; the other field stays null.
        /// </summary>
        private sealed class EventHandlerContext
        {
            private readonly Func<object, TArgs, CancellationToken, Task> _taskExecutionCallback;
            private readonly EventHandler<TArgs> _simpleExecutionCallback;
            private readonly ContextAnchoredTaskFactory _safeTaskFactory = new ContextAnchoredTaskFactory();

            /// <summary>
            /// Initializes a new instance of the <see cref="EventHandlerContext"/> class.
            /// </summary>
            /// <param name="simpleExecutionCallback">The simple execution callback.</param>
            public EventHandlerContext(EventHandler<TArgs> simpleExecutionCallback)
            {
                _simpleExecutionCallback = simpleExecutionCallback;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="EventHandlerContext"/> class.
            /// </summary>
            /// <param name="taskExecutionCallback">The task execution callback.</param>
            public EventHandlerContext(Func<object, TArgs, CancellationToken, Task> taskExecutionCallback)
            {
                _taskExecutionCallback = taskExecutionCallback;
            }

            /// <summary>
            /// Executes the callback on the handler in a required design thread context
            /// </summary>
            /// <param name="sender">The event sender</param>
            /// <param name="args">The event arguments</param>
            /// <param name="cancellationToken">The cancellation token.</param>
            /// <returns>TPL task for the executed callback</returns>
            public async Task FireAsync(object sender, TArgs args, CancellationToken cancellationToken)
            {
                if (_simpleExecutionCallback != null)
                {
                    // Both forms run through this context's own factory with the same token.
                    await _safeTaskFactory.Run(() => _simpleExecutionCallback(sender, args), cancellationToken);
                }
                else
                {
                    // The token reaches the async callback as well as the factory.
                    await _safeTaskFactory.Run(async () => await _taskExecutionCallback(sender, args, cancellationToken), cancellationToken);
                }
            }
        }
    }
}
