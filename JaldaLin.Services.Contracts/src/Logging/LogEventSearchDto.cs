/*
 * Paged search filter for log events. Each enum, flag and date criterion is nullable and may be
 * left null.
 */
using System;
using JaldaLin.Services.Contracts.General;

namespace JaldaLin.Services.Contracts.Logging
{
    public class LogEventSearchDto : PaginatedSearchDto
    {
        public string SessionLogId { get; set; }

        public LogEventType? EventType { get; set; }

        /// <summary>
        /// Nullable bool, so it has three values: true, false or null.
        /// </summary>
        public bool? SuccessfulEvents { get; set; } 

        public LogEventEntityType? EntityType { get; set; }

        public string EntityKey { get; set; }

        public LogEventEntityType? PrimaryEntityType { get; set; }

        public string PrimaryEntityKey { get; set; }

        public LogEventEntityType? SecondaryEntityType { get; set; }

        public string SecondaryEntityKey { get; set; }

        /// <summary>
        /// Uses DateTime rather than the DateTimeOffset found on LogEventDto.EventDate, so no
        /// offset is carried.
        /// </summary>
        public DateTime? FromDate { get; set; }

        public DateTime? ToDate { get; set; }
    }
}
