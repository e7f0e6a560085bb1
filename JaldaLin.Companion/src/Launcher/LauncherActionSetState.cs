/*
 * Tracks the outcomes of one set of launcher actions so that later actions can test conditions on
 * them. Each registered result goes into two lists under one reader-writer lock. The recorded list
 * only grows and backs the "has run" checks and the snapshot. The active list can have failures
 * removed so that they stop counting against the set. Queries filter the active list either by
 * action ids or by excluding one action id or one parallel group, matched through the Actions
 * array.
 */
#region

using JaldaLin.Companion.Platform;
using JaldaLin.Validations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

#endregion


namespace JaldaLin.Companion.Launcher
{
    internal class LauncherActionSetState : IDisposable
    {
        /// <summary>
        /// Every result ever registered, in registration order. Nothing removes from it, so an
        /// action whose error was cleared still counts as having run.
        /// </summary>
        private readonly List<LauncherActionResult> _recordedActionResultsUnsafe;
        /// <summary>
        /// Results that still count toward the set's condition. Failed entries may be dropped by
        /// RemoveErrorActionResultsUntilNow.
        /// </summary>
        private readonly List<LauncherActionResult> _activeActionResultsUnsafe;
        /// <summary>
        /// Guards both lists. With NoRecursion, a thread that already holds the lock and enters
        /// again gets a LockRecursionException, so no locked method may call another locked method.
        /// </summary>
        private readonly ReaderWriterLockSlim _stateSync;
        private readonly IPlatformEnvVarResolver _envVarResolver;


        public LauncherActionSetState(IPlatformEnvVarResolver envVarResolver, LauncherAction[] actions, string actionFolderPath)
        {
            Requires.NotNull(actionFolderPath, nameof(actionFolderPath));
            Requires.NotNull(actions, nameof(actions));
            Requires.NotNull(envVarResolver, nameof(envVarResolver));

            Actions = actions;
            ActionSetFolderPath = actionFolderPath;
            _envVarResolver = envVarResolver;

            // Initial capacity is the action count but at least 1, so an empty actions array still
            // gives capacity 1.
            _recordedActionResultsUnsafe = new List<LauncherActionResult>(Math.Max(1, actions.Length));
            _activeActionResultsUnsafe = new List<LauncherActionResult>(Math.Max(1, actions.Length));
            _stateSync = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
        }


        public string ActionSetFolderPath { get; }

        public LauncherAction[] Actions { get; }


        public string ResolveAliasedString(string aliasedString)
        {
            // Builds a fresh one-entry map on each call, so the executing-folder alias resolves to
            // this set's folder path.
            return _envVarResolver.ResolveString(aliasedString,
                new Dictionary<string, string>()
                {
                    { CompanionConstants.ExecutingActionSetFolderPathAlias, this.ActionSetFolderPath },
                });
        }

        public void RegisterActionResult(LauncherActionResult actionResult)
        {
            Requires.NotNull(actionResult, nameof(actionResult));

            _stateSync.EnterWriteLock();
            try
            {
                // Adding to both lists inside the same write lock means readers never see a result
                // in one list but not the other.
                _recordedActionResultsUnsafe.Add(actionResult);
                _activeActionResultsUnsafe.Add(actionResult);
            }
            finally
            {
                _stateSync.ExitWriteLock();
            }
        }

        /// <summary>
        /// Clears the failures registered so far from the active list only; the recorded list keeps
        /// them.
        /// </summary>
        public void RemoveErrorActionResultsUntilNow(int? excludeActionId, int? excludeParallelGroupId)
        {
            _stateSync.EnterWriteLock();
            try
            {
                // Materialised with ToArray before removing, because removing from a List while
                // its Where is still enumerating would throw InvalidOperationException.
                LauncherActionResult[] removedActionResults = _activeActionResultsUnsafe.Where((currentActionResult) =>
                {
                    // A failed result is kept if its id equals excludeActionId or if any action
                    // with that id is in excludeParallelGroupId. Results with no id, or with ids
                    // absent from Actions, are removed because All is true on an empty sequence.
                    // Example: actions 1 and 2 are in group 7, and results 1, 2, 3 and one without
                    // an id all failed. With (3, 7), only the id-less result is removed.
                    return !currentActionResult.IsSuccessful &&
                           (excludeActionId == null || currentActionResult.ActionId != excludeActionId) &&
                           (excludeParallelGroupId == null || currentActionResult.ActionId == null ||
                               Actions.Where((action) => action.ActionId == currentActionResult.ActionId.Value)
                                      .All((action) => action.ParallelGroupId != excludeParallelGroupId));
                }).ToArray();
                foreach (LauncherActionResult removedActionResult in removedActionResults)
                {
                    _activeActionResultsUnsafe.Remove(removedActionResult);
                }
            }
            finally
            {
                _stateSync.ExitWriteLock();
            }
        }


        public bool GetOverallSetCondition()
        {
            _stateSync.EnterReadLock();
            try
            {
                // True when no active result failed, including when none are registered.
                return _activeActionResultsUnsafe.All((result) => result.IsSuccessful);
            }
            finally
            {
                _stateSync.ExitReadLock();
            }
        }

        public LauncherActionResult[] GetRecordedActionResults()
        {
            _stateSync.EnterReadLock();
            try
            {
                // Returns a copy, so callers can enumerate it without holding the lock.
                return _recordedActionResultsUnsafe.ToArray();
            }
            finally
            {
                _stateSync.ExitReadLock();
            }
        }

        public bool HaveActionsRun(IReadOnlyCollection<int> actionIdsToCheck)
        {
            Requires.NotNull(actionIdsToCheck, nameof(actionIdsToCheck));

            _stateSync.EnterReadLock();
            try
            {
                // True only if every requested id has at least one recorded result, successful or
                // not. An empty id collection yields true.
                return actionIdsToCheck.All((actionIdToCheck) =>
                {
                    return _recordedActionResultsUnsafe.Any((actionThatRan) => actionThatRan.ActionId == actionIdToCheck);
                });
            }
            finally
            {
                _stateSync.ExitReadLock();
            }
        }


        public bool HasAnyFailedActions(IReadOnlyCollection<int> actionIdsToCheck, int? excludeActionId, int? excludeParallelGroupId)
        {
            Requires.NotNull(actionIdsToCheck, nameof(actionIdsToCheck));

            _stateSync.EnterReadLock();
            try
            {
                IEnumerable<LauncherActionResult> actionsToCheck;
                // When ids are given, only results with those ids are checked and both exclusion
                // arguments are ignored. When no ids are given, every active result is checked
                // except those excluded by the same rules as in RemoveErrorActionResultsUntilNow.
                if (actionIdsToCheck.Any())
                    actionsToCheck = _activeActionResultsUnsafe.Where((actionResult) => actionIdsToCheck.Any((idToCheck) => idToCheck == actionResult.ActionId));
                else
                {
                    actionsToCheck = _activeActionResultsUnsafe.Where((actionResult) =>
                    {
                        return (excludeActionId == null || actionResult.ActionId != excludeActionId)
                               &&
                               (excludeParallelGroupId == null || actionResult.ActionId == null ||
                                   Actions.Where((action) => action.ActionId == actionResult.ActionId.Value)
                                          .All((action) => action.ParallelGroupId != excludeParallelGroupId));
                    });
                }

                // The Where is lazy, so it must be consumed here, before the read lock is released
                // in finally.
                return actionsToCheck.Any(actionResult => (!actionResult.IsSuccessful));
            }
            finally
            {
                _stateSync.ExitReadLock();
            }
        }

        public bool HaveAllActionsNotFailed(IReadOnlyCollection<int> actionIdsToCheck,
            int? excludeActionId, int? excludeParallelGroupId)
        {
            Requires.NotNull(actionIdsToCheck, nameof(actionIdsToCheck));

            _stateSync.EnterReadLock();
            try
            {
                IEnumerable<LauncherActionResult?> actionsToCheck;
                // Same selection as in HasAnyFailedActions.
                if (actionIdsToCheck.Any())
                    actionsToCheck = _activeActionResultsUnsafe.Where((actionResult) => actionIdsToCheck.Any((idToCheck) => idToCheck == actionResult.ActionId));
                else
                {
                    actionsToCheck = _activeActionResultsUnsafe.Where((actionResult) =>
                    {
                        return (excludeActionId == null || actionResult.ActionId != excludeActionId)
                               &&
                               (excludeParallelGroupId == null || actionResult.ActionId == null ||
                                   Actions.Where((action) => action.ActionId == actionResult.ActionId.Value)
                                          .All((action) => action.ParallelGroupId != excludeParallelGroupId));
                    });
                }

                // All on an empty selection gives true, so requested ids with no active results
                // pass. A null entry counts as failed.
                return actionsToCheck.All(actionResult => actionResult?.IsSuccessful ?? false);
            }
            finally
            {
                _stateSync.ExitReadLock();
            }

        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // After this, calls that enter the lock throw ObjectDisposedException.
                _stateSync.Dispose();
            }
        }
    }
}
