/*
 * A log4net filter that denies any event without an exception assignable to ExceptionType. A match
 * returns Neutral, not Accept, so later filters still decide. An unset ExceptionType denies
 * everything.
 */
using System;
using System.Reflection;

using log4net.Core;
using log4net.Filter;



namespace JaldaLin.Logging
{
    public class Log4NetExceptionTypeFilter : FilterSkeleton
    {
        public Type ExceptionType { get; set; }

        public override FilterDecision Decide(LoggingEvent loggingEvent)
        {
            var exceptionType = loggingEvent.ExceptionObject?.GetType().GetTypeInfo();
            return exceptionType != null && ExceptionType != null && ExceptionType.GetTypeInfo().IsAssignableFrom(exceptionType) ? FilterDecision.Neutral : FilterDecision.Deny;
        }
    }
}
