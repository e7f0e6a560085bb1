using System;
using System.Threading;
using System.Threading.Tasks;
using JaldaLin.Companion.MessageHandling;
using JaldaLin.Multithreading;
using JaldaLin.Services.Contracts.Companion.WebCalls.Data;
using JaldaLin.Services.Contracts.Companion.WebCalls.Requests;

namespace JaldaLin.Companion.Services
{
    internal sealed class WebClientCallRegistration : IDisposable
    {
        #pragma warning disable CA2213

        /// <summary>
        /// Initializes a new WebClientCallRegistration instance.
        /// </summary>
        public WebClientCallRegistration(string webCallId, IReadOnlyMessageContext<WebCallStartRequestMessage> startCallRequest, WebCallConfiguration callConfiguration)
        {
            StartCallRequest = startCallRequest;
            WebCallId = webCallId;
            WebCallConfiguration = callConfiguration;

            TaskQueue = new TaskQueue();
            _disposeCancellationTokenSource = new CancellationTokenSource();
        }






        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        public bool IsDisposed {get; private set;}






        /// <summary>
        /// Gets or sets a value indicating whether the web call dispatch thread is dead (i.e. inactive).
        /// </summary>
        public bool IsCompleted {get; set;}






        /// <summary>
        /// Web Call task queue.
        /// </summary>
        public TaskQueue TaskQueue {get;}






        /// <summary>
        /// Web Call cancellation token for instance disposal.
        /// </summary>
        public CancellationToken DisposeCancellationToken
        {
            get
            {
                return _disposeCancellationTokenSource.Token;
            }
        }






        /// <summary>
        /// Gets original web call request, for possible transfer / hand-off calls.
        /// </summary>
        public IReadOnlyMessageContext<WebCallStartRequestMessage> StartCallRequest {get;}






        /// <summary>
        /// Gets identifier of the web call.
        /// </summary>
        public string WebCallId {get;}






        /// <summary>
        /// Gets configuration of the web call.
        /// </summary>
        public WebCallConfiguration WebCallConfiguration {get;}






        /// <summary>
        /// Gets semaphore used to control filestream access for this web call.
        /// </summary>
        public FileStreamReservationLockToken FileStreamLockToken 
        {
            get;
            set;
        }
        





        /// <summary>
        /// Indicates whether the request associated with this instance is cancelled.
        /// </summary>
        public bool IsCancelled
        {
            get
            {
                // This becomes true either through Cancel or through Dispose, since both trigger
                // the same token source.
                return _disposeCancellationTokenSource.IsCancellationRequested;
            }
        }






        /// <summary>
        /// Gets or sets web call task.
        /// </summary>
        public Task WebCallTask 
        {
            get;
            set;
        }






        /// <summary>
        /// Gets or sets an error that occurred at the host service processing side.
        /// </summary>
        public Exception Error 
        {
            get;
            set;
        }

        #region Methods and Functions
        
        /// <summary>
        /// Cancels instance.
        /// </summary>
        public void Cancel()
        {
            // Calling this after Dispose throws, because the token source has been disposed by
            // then.
            _disposeCancellationTokenSource.Cancel();
        }






        /// <summary>
        /// Releases all the resources used by this Web Call Dispatch thread instance.
        /// </summary>
        public void Dispose()
        {
            if(!IsDisposed)
            {
                // Set before any cleanup, so a second call to Dispose, even one that arrives while
                // this call is still waiting on the task, skips the whole block.
                IsDisposed = true;
                // Signals cancellation before the queue is disposed and the task is awaited, so
                // the running call can observe the token and finish instead of hanging the wait
                // below.
                _disposeCancellationTokenSource.Cancel();

                TaskQueue.Dispose();

                var webCallTask = WebCallTask;

                if(webCallTask != null)
                {
                    // Blocks the disposing thread until the web call task ends. WhenAny is used so
                    // a faulted or cancelled task is waited for without its exception being
                    // rethrown here.
                    Task.WhenAny(new [] { webCallTask }).GetAwaiter().GetResult();
                }
                
                // Disposed last because the web call task may still read the token until the wait
                // above returns.
                _disposeCancellationTokenSource.Dispose();
            }
        }

        #endregion


        private readonly CancellationTokenSource _disposeCancellationTokenSource;
    }
}
