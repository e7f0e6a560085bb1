/*
 * Runs a launcher action set loaded either from a folder or from an archive file, which is first
 * extracted into a fresh temporary folder. The public entry point loads the actions through the
 * packaging service, wraps them in a LauncherActionSetState and walks them in order. Consecutive
 * actions that share a parallel group run concurrently. Each action is gated on results already
 * recorded in the shared state, has its aliased strings resolved in place, is dispatched by type
 * and registers a result whether it succeeds or fails, unless its gates skip it. Nested action
 * sets recurse through the same entry point, and the outcome is read back from the state before
 * the state is disposed and any temporary folder is deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using JaldaLin.Companion.Exceptions.Launcher;
using JaldaLin.Companion.Platform;
using JaldaLin.Companion.Services;
using JaldaLin.Extensions;
using JaldaLin.IO;
using JaldaLin.Validations;
using Microsoft.Extensions.Logging;

namespace JaldaLin.Companion.Launcher
{
    /// <summary>
    /// Executes action sets and reports their outcome as a LauncherActionSetResult; load and
    /// execution failures are recorded in that result rather than thrown to the caller.
    /// </summary>
    internal class LauncherActionSetRunner : ILauncherActionSetRunner
    {
        /// <summary>
        /// Handed to every LauncherActionSetState built here, so that state can resolve aliased
        /// strings in action fields.
        /// </summary>
        private readonly IPlatformEnvVarResolver _envVarResolver;
        private readonly IPlatformUtilities _platformUtilities;
        private readonly IGlobalCompanionUpdatePackagingService _packagingService;
        private readonly ILogger _logger;

        public LauncherActionSetRunner(
            IPlatformEnvVarResolver envVarResolver,
            IPlatformUtilities platformUtilities,
            ILogger<ILauncherActionSetRunner> logger,
            IGlobalCompanionUpdatePackagingService packagingService)
        {
            // All four dependencies are checked before any is stored, so a half-built runner never
            // exists.
            Requires.NotNull(envVarResolver, nameof(envVarResolver));
            Requires.NotNull(packagingService, nameof(packagingService));
            Requires.NotNull(logger, nameof(logger));
            Requires.NotNull(platformUtilities, nameof(platformUtilities));

            this._logger = logger;
            this._platformUtilities = platformUtilities;
            this._envVarResolver = envVarResolver;
            this._packagingService = packagingService;
        }
        
        /// <summary>
        /// The whole body runs on the thread pool through Task.Run. Missing paths, extraction
        /// errors, load errors and action failures all end up as entries in the returned result's
        /// action results instead of exceptions.
        /// </summary>
        public async Task<LauncherActionSetResult> ProcessActionSetAsync(string actionsFolderOrFilePath)
        {
            return await Task.Run(async () =>
            {
                _logger.LogInformation($"Executing action set loaded from '{actionsFolderOrFilePath}'.");
                
                // Captured before any extraction or loading, so the reported time span covers
                // unpacking the archive as well as running the actions.
                var executionStartTime = DateTimeOffset.Now;

                var isActionSetFolderTemporary = false;
                string actionSetFolder = null;
                LauncherActionSetState actionSetState = null;

                try
                {
                    try
                    {
                        // A path that exists as a file is always treated as a compressed action
                        // set; only an existing directory is used as is.
                        if (File.Exists(actionsFolderOrFilePath))
                        {
                            // A GUID in "N" format is 32 hex digits with no hyphens, giving a
                            // unique folder name under the system temp path for each call.
                            actionSetFolder =
                                Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                                
                            // Set before Decompress runs, so if extraction throws partway, the
                            // finally block still tries to delete the partly filled folder.
                            isActionSetFolderTemporary = true;
                            FileSystemUtilities.Decompress(Path.GetFullPath(actionsFolderOrFilePath), actionSetFolder);
                        }
                        else if (Directory.Exists(actionsFolderOrFilePath))
                        {
                            actionSetFolder = actionsFolderOrFilePath;
                            isActionSetFolderTemporary = false;
                        }
                        else
                        {
                            // Caught by the handler below and turned into a failed result, like
                            // any other load problem.
                            throw new FileNotFoundException($"File or folder '{actionsFolderOrFilePath}' does not exist.");
                        }

                        var actionSet = _packagingService.LoadActions(actionSetFolder);

                        // The null-conditional count prints nothing when the package has no
                        // actions array.
                        _logger.LogInformation($"Action set timestamped '{actionSet.CreationTime}' has been loaded from '{actionsFolderOrFilePath}' with {actionSet.Actions?.Length} actions.");
                        
                        // A null actions array becomes an empty one, so the walk below only makes
                        // its end-of-list pass and the set reports whatever the state's overall
                        // condition gives for no results.
                        actionSetState = LoadActionState(actionSet.Actions ?? Array.Empty<LauncherAction>(),
                            actionSetFolder);

                        // This calls the private overload taking the state, not this public string
                        // overload again.
                        await ProcessActionSetAsync(actionSetState);
                    }
                    catch (Exception ex)
                    {
                        _logger.LogWarning(ex, $"An unexpected error was encountered while executing an action set loaded from '{actionsFolderOrFilePath}'.");
                        
                        // If the failure came before the state was built (missing path, extraction
                        // or load error), an empty state with an empty folder is made so a result
                        // can still be returned. If the state already exists, the results it has
                        // recorded so far are kept alongside the new failure entry.
                        actionSetState ??= new LauncherActionSetState(
                            _envVarResolver,
                            Array.Empty<LauncherAction>(),
                            string.Empty);
                        
                        // Adds a failed entry for the unexpected exception to whichever state is
                        // in use.
                        ProcessUnexpectedException(ex, actionSetState);
                    }

                    // Built inside the try, so the state is read before the finally block disposes
                    // it.
                    return new LauncherActionSetResult
                    {
                        IsSuccessful = actionSetState.GetOverallSetCondition(),
                        ActionResults = actionSetState.GetRecordedActionResults(),
                        ActionSetPath = actionsFolderOrFilePath,
                        ExecutionStartTime = executionStartTime,
                        ExecutionEndTime = DateTimeOffset.Now
                    };
                }
                finally
                {
                    // Disposal happens only after the result above has been assembled from the
                    // state.
                    actionSetState?.Dispose();
                    
                    // Only a folder this call extracted into is deleted; a folder supplied by the
                    // caller is never removed.
                    if (actionSetFolder != null && isActionSetFolderTemporary)
                    {
                        FileSystemUtilities.DeleteFolder(actionSetFolder);
                    }
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Pairs the actions with the folder they were loaded from and the shared environment
        /// variable resolver.
        /// </summary>
        private LauncherActionSetState LoadActionState(
            LauncherAction[] actions,
            string actionSetFolder)
        {
            return new LauncherActionSetState(
                this._envVarResolver, actions, actionSetFolder);
        }

        /// <summary>
        /// Records a failure that belongs to no single action, so ActionId is null. It goes through
        /// the same RegisterActionResult path as ordinary action results.
        /// </summary>
        private void ProcessUnexpectedException(
            Exception ex,
            LauncherActionSetState state)
        {
            var result = new LauncherActionResult
            {
                IsSuccessful = false,
                ExecutionTime = DateTimeOffset.Now,
                ActionId = null,
                ErrorDetails = ex.GetDetailedInfo()
            };

            state.RegisterActionResult(result);
        }
        
        /// <summary>
        /// Walks the actions in order, batching runs of consecutive actions with the same non-null
        /// ParallelGroupId. For groups [1, 1, null, 2], actions 0 and 1 start together and are
        /// awaited when index 2 is reached. Action 2 then runs alone. Action 3 starts a new batch
        /// that is awaited on the final pass.
        /// </summary>
        private async Task ProcessActionSetAsync(LauncherActionSetState actionSetState)
        {
            int? lastActionParallelGroup = null;
            var parallelGroupTasks = new List<Task>();
            
            var currentActionSet = actionSetState.Actions;
            
            // Runs one pass past the last index with a null current action, so a batch still
            // pending at the end of the list is awaited before the method returns.
            for (var i = 0; i <= currentActionSet.Length; i++)
            {
                var currentAction = i < currentActionSet.Length ? currentActionSet[i] : null;

                // A pending batch is flushed when the list ends, when an ungrouped action arrives
                // or when the group id changes. Two different groups next to each other therefore
                // never overlap.
                if (parallelGroupTasks.Any() &&
                    (currentAction == null || currentAction.ParallelGroupId == null ||
                    currentAction.ParallelGroupId != lastActionParallelGroup))
                {
                    await Task.WhenAll(parallelGroupTasks);

                    parallelGroupTasks.Clear();
                    // Cleared so the next grouped action always begins a fresh batch.
                    lastActionParallelGroup = null;
                }

                if (currentAction?.ParallelGroupId != null)
                {
                    lastActionParallelGroup = currentAction.ParallelGroupId;

                    // Each grouped action is started without waiting for it. Members of a batch
                    // therefore run concurrently against the same actionSetState, and their gate
                    // checks may run before their siblings have recorded results.
                    parallelGroupTasks.Add(Task.Run(async () =>
                    {
                        await ProcessActionAsync(currentAction, actionSetState);
                    }));
                }
                else if(currentAction != null)
                {
                    // Ungrouped actions are awaited at once, so the next action sees their
                    // recorded result.
                    await ProcessActionAsync(currentAction, actionSetState);
                }
            }
        }

        /// <summary>
        /// Runs one action if its gates allow and records exactly one result for it. A skipped
        /// action records nothing.
        /// </summary>
        private async Task ProcessActionAsync(
            LauncherAction action,
            LauncherActionSetState actionSetState)
        {
            // The three gates are combined with AND, and a null list turns its gate off. An action
            // with all three lists null always runs. The failure checks also get the action's own
            // id and group, which the state uses when evaluating them.
            var runThisAction = (action.RunOnlyIfPreviousActionsHaveRun == null ||
                actionSetState.HaveActionsRun(action.RunOnlyIfPreviousActionsHaveRun)) &&
                (action.RunOnlyIfAllPreviousActionsHaveNotFailed == null ||
                actionSetState.HaveAllActionsNotFailed(
                    action.RunOnlyIfAllPreviousActionsHaveNotFailed,
                    action.ActionId,
                    action.ParallelGroupId)) &&
                (action.RunOnlyIfAnyPreviousActionFailed == null ||
                actionSetState.HasAnyFailedActions(
                    action.RunOnlyIfAnyPreviousActionFailed,
                    action.ActionId,
                    action.ParallelGroupId));

            if (runThisAction)
            {
                // Rewrites Source, Destination and launch info on the action object itself before
                // dispatch, so the handlers below see resolved values.
                this.ResolveEnvironmentVariables(action, actionSetState);

                // Starts as a success. It becomes a failure only when a case throws, or when a
                // nested set copies in its own outcome.
                var actionResult = new LauncherActionResult
                {
                    IsSuccessful = true,
                    ActionId = action.ActionId,
                    ExecutionTime = DateTimeOffset.Now
                };

                try
                {
                    switch (action.ActionType)
                    {
                        case LauncherActionType.DeregisterAllErrors:
                            // Clears error results recorded so far, relative to this action's id
                            // and group, so later gates and the overall condition no longer see
                            // them.
                            actionSetState.RemoveErrorActionResultsUntilNow(action.ActionId,
                                action.ParallelGroupId);
                            break;
                        case LauncherActionType.ProcessActionSet:
                            Requires.NotNullOrEmpty(action.Destination, nameof(action.Destination));
                            
                            // Recurses through the public entry point, so the nested set gets its
                            // own state and its own temporary folder. Load errors inside it come
                            // back in IsSuccessful rather than as an exception.
                            var innerActionSetResult = await this.ProcessActionSetAsync(action.Destination);
                            
                            actionResult.IsSuccessful = innerActionSetResult.IsSuccessful;
                            actionResult.InnerActionSetResult = innerActionSetResult;
                            break;
                        case LauncherActionType.DeleteFile:
                            Requires.NotNullOrEmpty(action.Destination, nameof(action.Destination));

                            // If the path exists as neither a file nor a folder, nothing happens
                            // and the action still succeeds.
                            if (File.Exists(action.Destination))
                            {
                                FileSystemUtilities.DeleteFile(action.Destination);
                            }
                            else if (Directory.Exists(action.Destination))
                            {
                                FileSystemUtilities.DeleteFolder(action.Destination);
                            }

                            break;
                        // Unlike DeleteFile, a missing folder here counts as a failure, and
                        // read-only contents are deleted through BypassReadOnly.
                        case LauncherActionType.DeleteFolderForce:
                            Requires.NotNullOrEmpty(action.Destination, nameof(action.Destination));

                            if (Directory.Exists(action.Destination))
                            {
                                FileSystemUtilities.DeleteFolder(
                                    action.Destination, DeleteOptions.BypassReadOnly);
                            }
                            else
                            {
                                throw new DirectoryNotFoundException(
                                    $"Folder '{action.Destination}' does not exist.");
                            }

                            break;
                        case LauncherActionType.CopyFile:
                            Requires.NotNullOrEmpty(action.Source, nameof(action.Source));
                            Requires.NotNullOrEmpty(action.Destination, nameof(action.Destination));

                            // A file source is copied as a file; a folder source is copied with
                            // all its subfolders.
                            if (File.Exists(action.Source))
                            {
                                FileSystemUtilities.CopyFile(
                                    action.Source, action.Destination, true);
                            }
                            else if (Directory.Exists(action.Source))
                            {
                                FileSystemUtilities.CopyFolder(
                                    action.Source, action.Destination, CopyFolderOptions.Recursive);
                            }
                            else
                            {
                                throw new FileNotFoundException(
                                    $"File or folder '{action.Source}' does not exist.");
                            }

                            break;
                        case LauncherActionType.MoveFile:
                            Requires.NotNullOrEmpty(action.Source, nameof(action.Source));
                            Requires.NotNullOrEmpty(action.Destination, nameof(action.Destination));

                            if (File.Exists(action.Source))
                            {
                                FileSystemUtilities.MoveFile(
                                    action.Source, action.Destination, true);
                            }
                            else if (Directory.Exists(action.Source))
                            {
                                // Directory.Move needs the destination's parent to exist, so that
                                // parent is created first; CreateDirectory does nothing if it
                                // already exists.
                                var containerFolderPath = Path.GetDirectoryName(action.Destination);
                                Directory.CreateDirectory(containerFolderPath);
                                Directory.Move(action.Source, action.Destination);
                            }
                            else
                            {
                                throw new FileNotFoundException(
                                    $"File or folder '{action.Source}' does not exist.");
                            }

                            break;
                        // Includes subfolders through the Recursive flag; CreateZipFlat below
                        // omits that flag. Both overwrite an existing archive.
                        case LauncherActionType.CreateZip:
                            Requires.NotNullOrEmpty(action.Source, nameof(action.Source));
                            Requires.NotNullOrEmpty(action.Destination, nameof(action.Destination));
                            
                            if (Directory.Exists(action.Source))
                            {
                                FileSystemUtilities.Compress(
                                    action.Source, action.Destination, CompressOptions.Overwrite | CompressOptions.Recursive);
                            }
                            else
                            {
                                throw new DirectoryNotFoundException(
                                    $"Folder '{action.Source}' does not exist.");
                            }

                            break;
                        case LauncherActionType.CreateZipFlat:
                            Requires.NotNullOrEmpty(action.Source, nameof(action.Source));
                            Requires.NotNullOrEmpty(action.Destination, nameof(action.Destination));
                            
                            if (Directory.Exists(action.Source))
                            {
                                FileSystemUtilities.Compress(
                                    action.Source, action.Destination, CompressOptions.Overwrite);
                            }
                            else
                            {
                                throw new DirectoryNotFoundException(
                                    $"Folder '{action.Source}' does not exist.");
                            }
                            break;
                        case LauncherActionType.ExtractZip:
                            Requires.NotNullOrEmpty(action.Source, nameof(action.Source));
                            Requires.NotNullOrEmpty(action.Destination, nameof(action.Destination));
                            
                            if (File.Exists(action.Source))
                            {
                                // Extracts with the Overwrite option, so existing files at the
                                // destination may be replaced.
                                FileSystemUtilities.Decompress(
                                    action.Source, action.Destination, DecompressOptions.Overwrite);
                            }
                            else
                            {
                                throw new FileNotFoundException(
                                    $"File '{action.Source}' does not exist.");
                            }

                            break;
                        case LauncherActionType.ValidateFileOrFolderOrAssertFail:
                            // Source is not checked for null here. File.Exists and
                            // Directory.Exists both return false for null, so a null Source fails
                            // with FileNotFoundException.
                            if (!(File.Exists(action.Source) || Directory.Exists(action.Source)))
                            {
                                throw new FileNotFoundException(
                                    $"File or folder '{action.Source}' does not exist.");
                            }
                            break;
                        case LauncherActionType.Wait:
                            // Task.Delay accepts -1 to wait without limit and throws for any other
                            // negative value, and that exception becomes a failed result.
                            Requires.NotNull(action.WaitTimeMilliseconds, nameof(action.WaitTimeMilliseconds));
                            await Task.Delay(action.WaitTimeMilliseconds.Value);
                            break;
                        case LauncherActionType.TerminateProcessGraceful:
                            Requires.NotNullOrEmpty(action.Destination, nameof(action.Destination));
                            Requires.NotNull(action.WaitTimeMilliseconds, nameof(action.WaitTimeMilliseconds));

                            // Destination names the process target; WaitTimeMilliseconds must be
                            // present and is passed on with killProcess false. The force variant
                            // below differs only in passing true.
                            this._platformUtilities.TerminateProcess(
                                action.Destination,
                                killProcess: false,
                                action.WaitTimeMilliseconds.Value);

                            break;
                        case LauncherActionType.TerminateProcessForce:
                            Requires.NotNullOrEmpty(action.Destination, nameof(action.Destination));
                            Requires.NotNull(action.WaitTimeMilliseconds, nameof(action.WaitTimeMilliseconds));

                            this._platformUtilities.TerminateProcess(
                                action.Destination,
                                killProcess: true,
                                action.WaitTimeMilliseconds.Value);

                            break;
                        case LauncherActionType.LaunchProcess:
                            Requires.NotNull(action.LaunchProcessInfo, nameof(action.LaunchProcessInfo));

                            await _platformUtilities.LaunchProcessAsync(action.LaunchProcessInfo);
                            
                            break;
                            
                        case LauncherActionType.AcquireMutex:
                            // Checked only for null, so an empty name is passed through. The wait
                            // time may be null here, unlike the terminate actions.
                            Requires.NotNull(action.Destination, nameof(action.Destination));

                            await _platformUtilities.AcquireMutexAsync(action.Destination, action.WaitTimeMilliseconds);
                            break;
                        
                        case LauncherActionType.ReleaseMutex:
                            Requires.NotNull(action.Destination, nameof(action.Destination));

                            await _platformUtilities.ReleaseMutexAsync(action.Destination);
                            break;
                        case LauncherActionType.DisplayErrorMessage:
                            Requires.NotNull(action.Destination, nameof(action.Destination));

                            // Destination is required and passed first, Source may be null, and
                            // the optional wait time is passed along unchanged.
                            await _platformUtilities.DisplayErrorMessageAsync(action.Destination, action.Source, action.WaitTimeMilliseconds);
                            break;
                        case LauncherActionType.ValidateFileSHA512OrAssertFail:
                            // Here Destination holds the expected hash, not a path. The comparison
                            // is exact string equality, so the expected value must match the
                            // computed text exactly, including letter case.
                            Requires.FileExists(action.Source, nameof(action.Source));
                            
                            var hash = FileSystemUtilities.SHA512(action.Source);
                            
                            if (hash != action.Destination)
                            {
                                throw new JaldaLinCompanionInvalidFileHashException();
                            }
                            
                            break;
                        case LauncherActionType.AssertNotOperatingWithElevatedPermissions:
                            // Any exception thrown by the platform check marks this action as
                            // failed.
                            await _platformUtilities.AssertNotElevatedContextAsync();
                            
                            break;
                        // Always succeeds without doing anything.
                        case LauncherActionType.Dummy:
                            break;
                        case LauncherActionType.FailValidationForTesting:
                            // Always fails, producing a failed result through the handler below.
                            throw new InvalidOperationException("The action set has been instructed to fail in a controlled manner.");
                        default:
                            // An action type with no case here is recorded as a failed action; it
                            // does not stop the set.
                            throw new NotSupportedException(
                                $"Action type '{action.ActionType}' is not supported.");
                    }
                }
                catch (Exception ex)
                {
                    // Every exception, including failed Requires checks, is logged and turned into
                    // a failed result. Nothing is rethrown, so later actions and their gates still
                    // run.
                    _logger.LogWarning(ex, $"Action {action?.ActionId} has failed.");

                    actionResult.IsSuccessful = false;
                    actionResult.ErrorDetails = ex.GetDetailedInfo();
                }

                // Registered after the try/catch, so a failing action records a result just as a
                // successful one does.
                actionSetState.RegisterActionResult(actionResult);
            }
        }

        /// <summary>
        /// Replaces aliased strings in the action's text fields. Because the action object is
        /// changed in place, the resolved values stay on it after this call.
        /// </summary>
        private void ResolveEnvironmentVariables(
            LauncherAction action, LauncherActionSetState actionSetState)
        {
            if (action.Source != null)
            {
                action.Source = actionSetState.ResolveAliasedString(action.Source);
            }

            // For the SHA512 check, Destination holds the expected hash. It is left untouched so
            // the expected value is compared exactly as written.
            if (action.Destination != null &&
                action.ActionType != LauncherActionType.ValidateFileSHA512OrAssertFail)
            {
                action.Destination = actionSetState.ResolveAliasedString(action.Destination);
            }

            if (action.LaunchProcessInfo?.FileName != null)
            {
                action.LaunchProcessInfo.FileName =
                    actionSetState.ResolveAliasedString(action.LaunchProcessInfo.FileName);
            }

            if (action.LaunchProcessInfo?.WorkingDirectory != null)
            {
                action.LaunchProcessInfo.WorkingDirectory =
                    actionSetState.ResolveAliasedString(action.LaunchProcessInfo.WorkingDirectory);
            }

            if (action.LaunchProcessInfo?.Arguments != null)
            {
                // Each argument is resolved separately, and a new array replaces the old one.
                action.LaunchProcessInfo.Arguments =
                    action.LaunchProcessInfo.Arguments.Select(argument =>
                        actionSetState.ResolveAliasedString(argument)).ToArray();
            }
        }
    }
}
