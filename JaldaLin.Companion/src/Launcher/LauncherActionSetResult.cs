/*
 * Records a whole action set's run: start and end times, success, path and per-action results.
 */
using System;

namespace JaldaLin.Companion.Launcher
{
    public sealed class LauncherActionSetResult
    {
        public DateTimeOffset ExecutionStartTime { get; set; }
        public DateTimeOffset ExecutionEndTime { get; set; }

        public bool IsSuccessful { get; set; }
        public string ActionSetPath { get; set; }

        /// <summary>
        /// Starts as an empty array rather than null, so it can be enumerated before results are
        /// assigned.
        /// </summary>
        public LauncherActionResult[] ActionResults { get; set; } =
            Array.Empty<LauncherActionResult>();
    }
}
