/*
 * Records one action's outcome; ActionId is nullable, and InnerActionSetResult lets a result hold
 * a nested action set's result.
 */
using System;

namespace JaldaLin.Companion.Launcher
{
    public sealed class LauncherActionResult
    {
        public int? ActionId { get; set; }
        public DateTimeOffset ExecutionTime { get;  set; }
        public bool IsSuccessful { get; set; }
        public string ErrorDetails { get; set; }
        public LauncherActionSetResult InnerActionSetResult { get; set; }
    }
}
