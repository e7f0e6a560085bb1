/*
 * A request that carries an entry type and message text, and it also implements the
 * INonLoggableMessage interface. Inside this class, the name Message refers to the string
 * property, not to the General.Message type.
 */
using JaldaLin.Services.Contracts.Companion.General;
using JaldaLin.Services.Contracts.Companion.General.Requests;
using JaldaLin.Services.Contracts.Companion.Logging.Data;

namespace JaldaLin.Services.Contracts.Companion.Logging.Requests
{
	public class LoggingPersistLogEntryRequestMessage : RequestMessage, INonLoggableMessage
	{
		public LoggingEntryType EntryType { get; set; }

		public string Message { get; set; }
	}
}
