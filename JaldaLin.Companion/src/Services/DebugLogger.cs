/*
 * Turns every Microsoft.Extensions.Logging call into one event. DebugLogger serves as both
 * provider and logger, hands itself out for each category, treats every level as enabled, and
 * raises OnNewEntryLogged with only the level and formatted text. Category names and event ids are
 * dropped.
 */
namespace JaldaLin.Companion.Services
{
    using System;
    using Microsoft.Extensions.Logging;
    using Validations;

    /// <summary>
    /// Replacement of Microsoft default console logger that passes log messages
    /// to the subscribers of <see cref="OnNewEntryLogged"/>
    /// </summary>
    public sealed class DebugLogger : ILoggerProvider, IDisposable, ILogger
    {
        /// <summary>
        /// Scopes hold no state, so the state passed to BeginScope is discarded.
        /// </summary>
        private sealed class LoggerScope : IDisposable
        {
            public void Dispose()
            {
            }
        }

        public event EventHandler<DebugLogEntryEventArgs> OnNewEntryLogged;

        /// <summary>
        /// All categories share this one instance, so subscribers cannot tell categories apart.
        /// </summary>
        public ILogger CreateLogger(string categoryName)
        {
            return this;
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            return true;
        }

        public IDisposable BeginScope<TState>(TState state)
        {
            return new LoggerScope();
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            Requires.NotNull(formatter, nameof(formatter));
            // Formatting runs even when no handler is attached, because the subscriber check comes
            // afterwards.
            var message = formatter(state, exception);
            OnNewEntryLogged?.Invoke(this, new DebugLogEntryEventArgs(logLevel, message));
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Arguments to be passed along with <see cref="DebugLogger.OnNewEntryLogged"/> event
    /// </summary>
    public class DebugLogEntryEventArgs : EventArgs
    {
        public DebugLogEntryEventArgs(LogLevel logLevel, string message)
        {
            LogLevel = logLevel;
            Message = message;
        }
        public LogLevel LogLevel { get; }
        public string Message { get; }
    }
}
