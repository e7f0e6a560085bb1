using System.Threading.Tasks;

using JaldaLin.Companion.MessageHandling;
using JaldaLin.Services.Contracts.Companion.Logging.Notifications;
using JaldaLin.Services.Contracts.Companion.Logging.Requests;

namespace JaldaLin.Companion.Services
{
   /// <summary>
   /// Defines a global logging service.
   /// </summary>
   public  interface IGlobalLoggingService
   {
      /// <summary>
      /// Logs an entry and fires the execution complete notification. 
      /// </summary>
      /// <param name="request">The log entry request.</param>
      /// <returns>The task handling this operation.</returns>
      Task<IReadOnlyMessageContext<LoggingLogEntryPersistedNotificationMessage>> LogEntryAsync(IReadOnlyMessageContext<LoggingPersistLogEntryRequestMessage> request);
   }
}
