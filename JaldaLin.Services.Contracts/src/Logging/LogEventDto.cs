/*
 * Abstract base for a logged event. It records the event type, when the event happened, how long
 * it took and whether it succeeded. It also records the primary entity and an optional secondary
 * entity, the session with its start and end times, the user agent and the authenticated user.
 */
using System;

namespace JaldaLin.Services.Contracts.Logging
{
    public abstract class LogEventDto
    {
        public string EventId { get; set; }

        public LogEventType EventType { get; set; }

        public DateTimeOffset EventDate { get; set; }

        public int EventDurationMilliseconds { get; set; }
        
        public bool IsSuccessful { get; set; }

        public string ErrorMessage { get; set; }

        /// <summary>
        /// Typed as object, so any payload can be attached, and its shape depends on whoever fills
        /// it.
        /// </summary>
        public object EventData { get; set; }

        public LogEventEntityType PrimaryEntityType { get; set; }

        public string PrimaryEntityId { get; set; }

        public string PrimaryEntityName { get; set; }

        /// <summary>
        /// Nullable, unlike PrimaryEntityType, so an event may have no secondary entity.
        /// </summary>
        public LogEventEntityType? SecondaryEntityType { get; set; }

        public string SecondaryEntityId { get; set; }

        public string SecondaryEntityName { get; set; }

        public string SessionId { get; set; }

        public DateTimeOffset? SessionStartDate { get; set; }

        public DateTimeOffset? SessionEndDate { get; set; }

        public string UserAgent { get; set; }

        public string AuthenticatedAccountId { get; set; }
        public string AuthenticatedUserFullName { get; set; }
        public string AuthenticateUserLoginName { get; set; }
    }
}
