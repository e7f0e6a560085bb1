/*
 * Holds the path to monitor and a flag for recursive monitoring.
 */
namespace JaldaLin.Services.Contracts.Companion.FileWatchers.Data
{
    public class FileWatcherConfiguration
    {
        public string MonitoredPath { get; set; }

        public bool IsRecursive { get; set; }
    }
}
