/*
 * Rethrows exceptions without losing their original stack trace and renders an exception tree as
 * text. GetDetailedInfo hands UnwindException to TraverseDepthFirstPreOrder as the source of each
 * exception's children. It then has FormatExceptionMessage expand every exception reached into a
 * separator, message and stack-trace line, and joins those lines.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text;

namespace JaldaLin.Extensions
{
    /// <summary>
    /// Extension methods related to exception
    /// </summary>
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Captures this instance and rethrows.
        /// This is a convenient method that wraps ExceptionDispatchInfo.Capture.
        /// </summary>
        /// <param name="exception">The exception.</param>
        public static void Rethrow(this System.Exception exception)
        {
            // Capture keeps the original stack trace, so the rethrown exception still points to
            // where it was first thrown, unlike a plain throw ex.
            ExceptionDispatchInfo.Capture(exception).Throw();
        }

        /// <summary>
        /// Gets the detailed info of particular exception.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns></returns>
        public static string GetDetailedInfo(this System.Exception exception)
        {
            if (exception == null)
            {
                return string.Empty;
            }

            // Every exception reached adds three lines, each ended by AppendLine, to one shared
            // StringBuilder.
            return new[] { exception }.TraverseDepthFirstPreOrder(UnwindException)
                .SelectMany(FormatExceptionMessage)
                .Aggregate(new StringBuilder(), (builder, message) => builder.AppendLine(message), builder => builder.ToString());
        }

        private static IEnumerable<System.Exception> UnwindException(System.Exception ex)
        {
            // An AggregateException's children come from InnerExceptions, in their order, before
            // the InnerException check below.
            if (ex is System.AggregateException aggregateException && aggregateException.InnerExceptions != null)
            {
                foreach (var innerException in aggregateException.InnerExceptions)
                {
                    yield return innerException;
                }
            }

            if (ex.InnerException != null)
            {
                yield return ex.InnerException;
            }
        }

        private static IEnumerable<string> FormatExceptionMessage(System.Exception ex)
        {
            yield return "-------------------------------";
            yield return "Message: " + ex.Message;
            // A null StackTrace, as on an exception never thrown, leaves just the label.
            yield return "Stack Trace: " + ex.StackTrace;
        }
    }
}
