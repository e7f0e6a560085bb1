/*
 * Enumerates the kinds of step a launcher action can perform, grouped into utility, file, archive,
 * process, hash, mutex, notification, elevation and nested action-set operations, followed by
 * alias names that map onto the same members.
 */
namespace JaldaLin.Companion.Launcher
{
    public enum LauncherActionType
    {
        /// <summary>
        /// Zero is reserved for Unknown, so an action whose type was never set does not default to
        /// a real operation.
        /// </summary>
        Unknown = 0,

        // Util
        NoOp,
        Error,

        SilenceErrors,

        // File manipulation
        CopySourceToDestination,
        MoveSourceToDestination,
        DeleteDestination,
        DeleteDestinationContents,
        AssertSourceExists,

        // Archive manipulation
        ExtractSourceToDestination,
        CompressSourceToDestination,
        CompressSourceContentsToDestination,
        
        // Process
        LaunchProcess,
        EndDestinationProcess,
        KillDestinationProcess,
        Wait,

        // Hash
        ValidateSourceWithDestinationHash,

        // Mutex
        AcquireDestinationGlobalMutex,
        ReleaseDestinationGlobalMutex,

        // Notifications
        DisplayDestinationMessage,

        // Elevation
        AssertNoElevationContext,

        // Other
        ExecuteDestinationActionSet,

        // The names LauncherActionSetRunner uses for the same actions
        DeregisterAllErrors = SilenceErrors,
        /// <summary>
        /// Each alias is assigned the numeric value of its target, so the two names are one value
        /// at run time and code that compares values cannot tell them apart. Because the package
        /// serializer uses StringEnumConverter, an action file may spell a step with either name
        /// and still load to the same member.
        /// </summary>
        ProcessActionSet = ExecuteDestinationActionSet,
        DeleteFile = DeleteDestination,
        DeleteFolderForce = DeleteDestinationContents,
        CopyFile = CopySourceToDestination,
        MoveFile = MoveSourceToDestination,
        CreateZip = CompressSourceToDestination,
        CreateZipFlat = CompressSourceContentsToDestination,
        ExtractZip = ExtractSourceToDestination,
        ValidateFileOrFolderOrAssertFail = AssertSourceExists,
        TerminateProcessGraceful = EndDestinationProcess,
        TerminateProcessForce = KillDestinationProcess,
        AcquireMutex = AcquireDestinationGlobalMutex,
        ReleaseMutex = ReleaseDestinationGlobalMutex,
        DisplayErrorMessage = DisplayDestinationMessage,
        ValidateFileSHA512OrAssertFail = ValidateSourceWithDestinationHash,
        AssertNotOperatingWithElevatedPermissions = AssertNoElevationContext,
        Dummy = NoOp,
        FailValidationForTesting = Error,
    }
}
