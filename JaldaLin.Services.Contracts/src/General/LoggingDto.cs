/*
 * Batch of log entries, each with a level, a date and text, all held as plain strings.
 */
namespace JaldaLin.Services.Contracts.General
{
    public class LoggingDto
    {
        public LogEntry[] Entries { get; set; }
    }

    public class LogEntry
    {
        public string LogLevel { get; set; }

        public string EntryDate { get; set; }

        public string Text { get; set; }
    }
}
