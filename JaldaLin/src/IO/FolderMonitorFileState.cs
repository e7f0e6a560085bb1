using System;

namespace JaldaLin.IO
{
    /// <summary>
    /// Per-file tracking record for a watched folder. Timestamps are in ticks; the activity
    /// timestamp starts equal to the analysis timestamp so a file that never changes still has a
    /// baseline for "not changing anymore" checks.
    /// </summary>
    internal class FolderMonitorFileState
    {
        public FolderMonitorFileState(FolderMonitorFileStatus status, long lastAnalysisTimestamp)
        {
            this.Status = status;
            this.LastAnalysisTimestamp = lastAnalysisTimestamp;
            this.LastObservedFileActivityTimestamp = lastAnalysisTimestamp; // initially this would be the analysis time - it should change when something happens
        }

        public FolderMonitorFileStatus Status { get; set; }

        /// <summary>
        /// The time (in epoch ticks) when we first started tracking the file.
        /// </summary>
        public Int64 LastAnalysisTimestamp { get; set; }

        /// <summary>
        /// The file size (in bytes) when we last observed it. Depending on the state, this may be null.
        /// </summary>
        public Int64? LastObservedSize { get; set; }

        /// <summary>
        /// The observed date/time when file was written to, when we last observed an update. Depending on the state, this may be null.
        /// </summary>
        public DateTime? LastObservedWriteTime { get; set; }

        /// <summary>
        /// Last time the file state did change. This can be used to detect if a file is not changing anymore.
        /// </summary>
        public Int64 LastObservedFileActivityTimestamp { get; set; }
    }
}
