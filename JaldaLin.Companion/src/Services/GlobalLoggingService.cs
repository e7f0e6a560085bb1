using System;
using System.Threading.Tasks;
using JaldaLin.Companion.MessageHandling;
using JaldaLin.Services.Contracts.Companion.Logging.Data;
using JaldaLin.Services.Contracts.Companion.Logging.Notifications;
using JaldaLin.Services.Contracts.Companion.Logging.Requests;
using Microsoft.Extensions.Logging;
using JaldaLin.Validations;

namespace JaldaLin.Companion.Services
{
    internal class GlobalLoggingService : IGlobalLoggingService
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalLoggingService"/> class.
        /// </summary>
        public GlobalLoggingService(ILogger<IGlobalLoggingService> logger)
        {
            Requires.NotNull(logger, nameof(logger));

            _logger = logger;
        }


        /// <summary>
        /// Listens to requests to log an entry and log it.
        /// </summary>
        public Task<IReadOnlyMessageContext<LoggingLogEntryPersistedNotificationMessage>> LogEntryAsync(IReadOnlyMessageContext<LoggingPersistLogEntryRequestMessage> request)
        {
            Requires.NotNull(request, nameof(request));
            Requires.NotNull(request.Message, nameof(request.Message));

            // Only Error, Warning, Info and Debug are mapped; any other entry type, including a
            // value added to the enum later, falls to the default branch and throws instead of
            // being logged.
            switch(request.Message.EntryType)
            {
                case LoggingEntryType.Error:

                    // The client text is passed as the message template, so braces in it are read
                    // as placeholders rather than logged verbatim.
                    _logger.LogError(request.Message.Message);

                    break;

                case LoggingEntryType.Warning:

                    _logger.LogWarning(request.Message.Message);

                    break;

                case LoggingEntryType.Informational:

                    _logger.LogInformation(request.Message.Message);

                    break;

                case LoggingEntryType.Debug:

                    _logger.LogDebug(request.Message.Message);

                    break;

                default:

                    throw new NotSupportedException($"Log entry type '{request.Message.EntryType}' is not supported.");
            }

            // The reply carries no data and is sent only after the entry has been handed to the
            // logger; a rejected entry type throws before any reply is built.
            return Task.FromResult<IReadOnlyMessageContext<LoggingLogEntryPersistedNotificationMessage>>(request.CloneFor(new LoggingLogEntryPersistedNotificationMessage
            {
                
            }));
        }


        private readonly ILogger<IGlobalLoggingService> _logger;

    }
}
