/*
 * Before each buffered email is sent, rebuilds the subject by joining SubjectLayout's output for
 * every event the evaluator marks as triggering. Any exception, such as from an unset layout,
 * replaces the subject with an error text.
 */
using System;
using System.Collections.Generic;

using log4net.Appender;
using log4net.Core;
using log4net.Layout;



namespace JaldaLin.Logging
{
	public class Log4NetSmtpAppender : SmtpAppender
	{
		public PatternLayout SubjectLayout { get; set; }

		protected override void SendBuffer(LoggingEvent[] events) {
			PrepareSubject(events);
			base.SendBuffer(events);
		}

		protected virtual void PrepareSubject(IEnumerable<LoggingEvent> events) {
			Subject = String.Empty;

			try {
				foreach (LoggingEvent loggingEvent in events) {
					if (Evaluator.IsTriggeringEvent(loggingEvent))
						Subject += SubjectLayout.Format(loggingEvent);
				}
			}
			catch (Exception ex) {
				Subject = String.Format("Invalid Subject (reason: {0})", ex.Message);
			}
		}
	}
}
