/*
 * Data model for a launcher action set. A LauncherActionSet carries a creation time and an ordered
 * array of LauncherAction entries. Each entry names an action type, optional source and
 * destination paths, and conditions that refer to other actions by id. It can also set a parallel
 * group, a wait time and, for process launches, a LaunchProcessInfo that describes how to start
 * and watch the process. GlobalCompanionUpdatePackagingService serializes this graph to signed
 * JSON.
 */
using System;
using System.Diagnostics;

namespace JaldaLin.Companion.Launcher
{
    /// <summary>
    /// The package serializer leaves out members that hold default values, so an ActionId of 0,
    /// false flags and null members are missing from the action file and read back as those same
    /// defaults.
    /// </summary>
    public sealed class LauncherAction
    {
        public Int32 ActionId
        {
            get;
            set;
        }

        public LauncherActionType ActionType
        {
            get;
            set;
        }

        /// <summary>
        /// The three condition arrays refer to other actions in the same set by their ActionId
        /// values; when an array is null it is omitted from the JSON.
        /// </summary>
        public Int32[]? RunOnlyIfPreviousActionsHaveRun
        {
            get;
            set;
        }

        public Int32[]? RunOnlyIfAnyPreviousActionFailed
        {
            get;
            set;
        }

        public Int32[]? RunOnlyIfAllPreviousActionsHaveNotFailed
        {
            get;
            set;
        }

        public String? Source
        {
            get;
            set;
        }

        public String? Destination
        {
            get;
            set;
        }

        public Int32? ParallelGroupId
        {
            get;
            set;
        }

        public LaunchProcessInfo? LaunchProcessInfo
        {
            get;
            set;
        }

        public Int32? WaitTimeMilliseconds
        {
            get;
            set;
        }
    }

    public class LauncherActionSet
    {
        public DateTimeOffset CreationTime
        {
            get;
            set;
        }

        public LauncherAction[] Actions
        {
            get;
            set;
        }
    }

    /// <summary>
    /// The Boolean switches and the character limits correspond to the redirect and monitoring
    /// options that a process launch can be given; null limits and a false flag are omitted from
    /// the serialized file.
    /// </summary>
    public class LaunchProcessInfo
    {
        public String? FileName
        {
            get;
            set;
        }
        
        public String[]? Arguments
        {
            get;
            set;
        }
        
        public Boolean CreateNoWindow
        {
            get;
            set;
        }
        
        public Boolean UseShellExecute
        {
            get;
            set;
        }
        
        public Boolean RedirectStandardOutput
        {
            get;
            set;
        }
        
        public Int32? MaxRedirectStandardOutputCharacters
        {
            get;
            set;
        }
        
        public Boolean RedirectStandardError
        {
            get;
            set;
        }
        
        public Int32? MaxRedirectStandardErrorCharacters
        {
            get;
            set;
        }
        
        public Boolean FailIfStandardErrorContainsData
        {
            get;
            set;
        }
        
        public ProcessWindowStyle? WindowStyle
        {
            get;
            set;
        }
        
        public String? Verb
        {
            get;
            set;
        }
        
        public String? WorkingDirectory
        {
            get;
            set;
        }
        
        public Int32? MaxMonitoringMilliseconds
        {
            get;
            set;
        }
        
        public Boolean FailIfNotExitedAfterMaxMonitoring
        {
            get;
            set;
        }
        
        public Int32[]? SuccessExitCodes
        {
            get;
            set;
        }
    }
}
