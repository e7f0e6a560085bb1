using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using JaldaLin.Companion.Exceptions.Platform;
using JaldaLin.Companion.Launcher;
using JaldaLin.Companion.Util.InterOp;
using JaldaLin.Validations;

namespace JaldaLin.Companion.Platform
{
    /// <summary>
    /// Process, mutex, message and recycle bin helpers for Windows Classic. Each held mutex is
    /// owned by a thread of its own, because a mutex can only be released by the thread that
    /// acquired it while callers may come back on any thread.
    /// </summary>
    internal class WinClassicPlatformUtilities : IPlatformUtilities
    {
        private const string GlobalMutexNamePrefix = @"Global\";

        private readonly SemaphoreSlim _mutexSync = new SemaphoreSlim(1, 1);
        private readonly Dictionary<string, (MutexRefCount Mutex, ManualResetEventSlim ReleaseSignal, Thread Owner)> _heldMutexes =
            new Dictionary<string, (MutexRefCount, ManualResetEventSlim, Thread)>(StringComparer.Ordinal);

        /// <summary>
        /// Shows the message in a modal error box on a thread of its own and completes when the
        /// user closes it or, when <paramref name="maxDisplayMilliseconds"/> is given, when that
        /// time is up.
        /// </summary>
        public async Task DisplayErrorMessageAsync(string message, string title, int? maxDisplayMilliseconds)
        {
            Requires.NotNull(message, nameof(message));

            await InterOpExecutionHelper.ExecuteAsync(() =>
            {
                using (var form = CreateErrorMessageForm(message, title ?? string.Empty))
                using (var closeTimer = new System.Windows.Forms.Timer())
                {
                    if (maxDisplayMilliseconds.HasValue && maxDisplayMilliseconds.Value > 0)
                    {
                        closeTimer.Interval = maxDisplayMilliseconds.Value;
                        closeTimer.Tick += (sender, args) =>
                        {
                            closeTimer.Stop();
                            form.Close();
                        };
                        form.Shown += (sender, args) => closeTimer.Start();
                    }

                    form.ShowDialog();
                }
            });
        }

        /// <exception cref="JaldaLinCompanionPlatformUacContextDetectedException">The process runs with administrator rights.</exception>
        public Task AssertNotElevatedContextAsync()
        {
            // Under UAC an administrator's normal token has the Administrators group disabled, so
            // the role check is true only in an elevated process.
            using (var identity = WindowsIdentity.GetCurrent())
            {
                if (new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator))
                {
                    throw new JaldaLinCompanionPlatformUacContextDetectedException();
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Starts the process. Without MaxMonitoringMilliseconds it completes once the process has
        /// started; with it, it waits up to that long for the exit and then checks the exit code
        /// against SuccessExitCodes (when given) and standard error (when
        /// FailIfStandardErrorContainsData). A process still running after the wait is a failure
        /// only with FailIfNotExitedAfterMaxMonitoring, and is left running either way.
        /// </summary>
        /// <exception cref="JaldaLinCompanionPlatformProcessLaunchException">The process could not start or its run counts as failed.</exception>
        public async Task LaunchProcessAsync(LaunchProcessInfo launchProcessInfo)
        {
            Requires.NotNull(launchProcessInfo, nameof(launchProcessInfo));
            Requires.NotNullOrEmpty(launchProcessInfo.FileName, nameof(launchProcessInfo.FileName));

            var startInfo = new ProcessStartInfo(launchProcessInfo.FileName)
            {
                Arguments              = JoinArguments(launchProcessInfo.Arguments),
                CreateNoWindow         = launchProcessInfo.CreateNoWindow,
                UseShellExecute        = launchProcessInfo.UseShellExecute,
                RedirectStandardOutput = launchProcessInfo.RedirectStandardOutput,
                RedirectStandardError  = launchProcessInfo.RedirectStandardError,
            };

            if (launchProcessInfo.WindowStyle.HasValue)
                startInfo.WindowStyle = launchProcessInfo.WindowStyle.Value;
            if (!string.IsNullOrEmpty(launchProcessInfo.Verb))
                startInfo.Verb = launchProcessInfo.Verb;
            if (!string.IsNullOrEmpty(launchProcessInfo.WorkingDirectory))
                startInfo.WorkingDirectory = launchProcessInfo.WorkingDirectory;

            var standardOutput = new LimitedTextCollector(launchProcessInfo.MaxRedirectStandardOutputCharacters);
            var standardError  = new LimitedTextCollector(launchProcessInfo.MaxRedirectStandardErrorCharacters);

            var process = new Process { StartInfo = startInfo };

            try
            {
                process.Start();
            }
            catch (Exception ex) when (ex is Win32Exception || ex is InvalidOperationException || ex is FileNotFoundException)
            {
                process.Dispose();
                throw new JaldaLinCompanionPlatformProcessLaunchException($"The process '{launchProcessInfo.FileName}' could not be started.", ex);
            }

            // The streams are always drained so a chatty child never blocks on a full pipe; the
            // process object is disposed only once both have ended, since disposing closes them.
            var outputReading = startInfo.RedirectStandardOutput ? standardOutput.ReadToEndAsync(process.StandardOutput) : Task.CompletedTask;
            var errorReading  = startInfo.RedirectStandardError ? standardError.ReadToEndAsync(process.StandardError) : Task.CompletedTask;
            var streamsRead   = Task.WhenAll(outputReading, errorReading);

            var isMonitored = launchProcessInfo.MaxMonitoringMilliseconds.HasValue;
            var hasExited   = isMonitored && await Task.Run(() => process.WaitForExit(launchProcessInfo.MaxMonitoringMilliseconds.Value)).ConfigureAwait(false);
            var exitCode    = hasExited ? process.ExitCode : 0;

            if (hasExited)
            {
                // What the process wrote is complete only once both streams have reached their end.
                await streamsRead.ConfigureAwait(false);
            }

            _ = streamsRead.ContinueWith(_ => process.Dispose(), TaskScheduler.Default);

            if (!hasExited)
            {
                if (isMonitored && launchProcessInfo.FailIfNotExitedAfterMaxMonitoring)
                {
                    throw CreateLaunchException($"The process '{launchProcessInfo.FileName}' had not exited after {launchProcessInfo.MaxMonitoringMilliseconds.Value} ms.", null, standardOutput, standardError);
                }

                return;
            }

            if (launchProcessInfo.SuccessExitCodes != null && !launchProcessInfo.SuccessExitCodes.Contains(exitCode))
            {
                throw CreateLaunchException($"The process '{launchProcessInfo.FileName}' exited with the code {exitCode}, which is not a success code.", exitCode, standardOutput, standardError);
            }

            if (launchProcessInfo.FailIfStandardErrorContainsData && startInfo.RedirectStandardError && standardError.HasData)
            {
                throw CreateLaunchException($"The process '{launchProcessInfo.FileName}' wrote to its standard error.", exitCode, standardOutput, standardError);
            }
        }

        /// <exception cref="JaldaLinCompanionPlatformMutexCouldNotBeFoundException">This process holds no mutex of that name.</exception>
        public async Task ReleaseMutexAsync(string mutexName)
        {
            Requires.NotNullOrEmpty(mutexName, nameof(mutexName));

            Thread ownerToJoin = null;

            await _mutexSync.WaitAsync().ConfigureAwait(false);
            try
            {
                if (!_heldMutexes.TryGetValue(mutexName, out var heldMutex))
                {
                    throw new JaldaLinCompanionPlatformMutexCouldNotBeFoundException($"The mutex '{mutexName}' is not held by this process.");
                }

                // Each acquisition needs a release; only the last one gives the mutex up.
                heldMutex.Mutex.RefCount--;

                if (heldMutex.Mutex.RefCount <= 0)
                {
                    _heldMutexes.Remove(mutexName);
                    heldMutex.ReleaseSignal.Set();
                    ownerToJoin = heldMutex.Owner;
                }
            }
            finally
            {
                _mutexSync.Release();
            }

            if (ownerToJoin != null)
            {
                // Completes once the owner thread has really released the mutex, so another
                // process can take it straight away.
                await Task.Run(() => ownerToJoin.Join()).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Takes the named global mutex, waiting up to <paramref name="waitMilliseconds"/> (forever
        /// when null). A mutex this process already holds is counted again instead.
        /// </summary>
        /// <exception cref="JaldaLinCompanionPlatformMutexCouldNotBeAcquiredException">The wait timed out.</exception>
        public async Task AcquireMutexAsync(string mutexName, int? waitMilliseconds)
        {
            Requires.NotNullOrEmpty(mutexName, nameof(mutexName));

            await _mutexSync.WaitAsync().ConfigureAwait(false);
            try
            {
                if (_heldMutexes.TryGetValue(mutexName, out var heldMutex))
                {
                    heldMutex.Mutex.RefCount++;
                    return;
                }

                var acquisition   = new TaskCompletionSource<MutexRefCount>(TaskCreationOptions.RunContinuationsAsynchronously);
                var releaseSignal = new ManualResetEventSlim(false);
                var globalName    = mutexName.StartsWith(GlobalMutexNamePrefix, StringComparison.OrdinalIgnoreCase) ? mutexName : GlobalMutexNamePrefix + mutexName;

                var owner = new Thread(() => HoldMutex(globalName, waitMilliseconds ?? Timeout.Infinite, acquisition, releaseSignal))
                {
                    IsBackground = true,
                    Name = $"Mutex owner '{mutexName}'"
                };
                owner.Start();

                var acquiredMutex = await acquisition.Task.ConfigureAwait(false);

                if (acquiredMutex == null)
                {
                    releaseSignal.Dispose();
                    throw new JaldaLinCompanionPlatformMutexCouldNotBeAcquiredException($"The mutex '{mutexName}' could not be acquired within the wait time.");
                }

                _heldMutexes.Add(mutexName, (acquiredMutex, releaseSignal, owner));
            }
            finally
            {
                _mutexSync.Release();
            }
        }

        /// <summary>
        /// Ends every process whose main module is the given file. A graceful end first asks the
        /// process's top-level windows to close and waits up to
        /// <paramref name="waitForProcessCloseMilliseconds"/>; a process that is still running then,
        /// or that has no window to ask, is killed. No matching process is not an error.
        /// </summary>
        /// <exception cref="JaldaLinCompanionPlatformUnableToTerminateProcessException">A matching process is still running after the wait.</exception>
        public void TerminateProcess(string destinationFilePath, bool killProcess, int waitForProcessCloseMilliseconds)
        {
            Requires.NotNullOrEmpty(destinationFilePath, nameof(destinationFilePath));

            var fullFilePath = Path.GetFullPath(destinationFilePath);

            foreach (var process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(fullFilePath)))
            {
                using (process)
                {
                    if (!IsProcessOfFile(process, fullFilePath))
                        continue;

                    try
                    {
                        var askedToClose = false;

                        if (!killProcess)
                        {
                            try
                            {
                                NativeMethods.SendCloseMessageToTopWindows(process);
                                askedToClose = true;
                            }
                            catch (Exception ex) when (ex is InvalidOperationException || ex is Win32Exception || ex is DllNotFoundException || ex is EntryPointNotFoundException)
                            {
                                // No top-level window, or no window API on this host: there is
                                // nothing to ask, so the process is killed below.
                            }
                        }

                        if (!askedToClose || !process.WaitForExit(waitForProcessCloseMilliseconds))
                        {
                            if (!process.HasExited)
                                process.Kill();

                            process.WaitForExit(waitForProcessCloseMilliseconds);
                        }

                        if (!process.HasExited)
                        {
                            throw new JaldaLinCompanionPlatformUnableToTerminateProcessException($"The process {process.Id} of '{fullFilePath}' is still running.");
                        }
                    }
                    catch (Exception ex) when (ex is Win32Exception || ex is InvalidOperationException)
                    {
                        // InvalidOperationException here also means the process ended meanwhile.
                        if (!HasProcessExited(process))
                        {
                            throw new JaldaLinCompanionPlatformUnableToTerminateProcessException($"The process {process.Id} of '{fullFilePath}' could not be terminated.", ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the file or folder to the recycle bin; with <paramref name="allowUserInteraction"/>
        /// the shell may warn about an item that cannot be recycled, otherwise it shows nothing.
        /// </summary>
        public async Task MoveToRecycleBin(string path, bool allowUserInteraction)
        {
            Requires.NotNullOrEmpty(path, nameof(path));

            // The shell operation wants a full path.
            var fullPath = Path.GetFullPath(path);

            if (allowUserInteraction)
            {
                await NativeMethods.SendToRecycleBinWithUserInteractionAsync(fullPath, null).ConfigureAwait(false);
            }
            else
            {
                await NativeMethods.SendToRecycleBinSilentlyAsync(fullPath).ConfigureAwait(false);
            }
        }

        private static void HoldMutex(string globalName, int waitMilliseconds, TaskCompletionSource<MutexRefCount> acquisition, ManualResetEventSlim releaseSignal)
        {
            Mutex mutex = null;

            try
            {
                mutex = new Mutex(false, globalName);

                bool acquired;
                try
                {
                    acquired = mutex.WaitOne(waitMilliseconds);
                }
                catch (AbandonedMutexException)
                {
                    // The previous owner ended without releasing it; the wait still hands it over.
                    acquired = true;
                }

                if (!acquired)
                {
                    mutex.Dispose();
                    acquisition.SetResult(null);
                    return;
                }
            }
            catch (Exception ex)
            {
                mutex?.Dispose();
                acquisition.SetException(ex);
                return;
            }

            acquisition.SetResult(new MutexRefCount(mutex));

            releaseSignal.Wait();
            releaseSignal.Dispose();

            mutex.ReleaseMutex();
            mutex.Dispose();
        }

        private static bool IsProcessOfFile(Process process, string fullFilePath)
        {
            try
            {
                var mainModuleFilePath = process.MainModule?.FileName;

                return mainModuleFilePath != null &&
                       string.Equals(Path.GetFullPath(mainModuleFilePath), fullFilePath, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception ex) when (ex is Win32Exception || ex is InvalidOperationException || ex is NotSupportedException)
            {
                // Another user's or an already ended process: its module cannot be read.
                return false;
            }
        }

        private static bool HasProcessExited(Process process)
        {
            try
            {
                return process.HasExited;
            }
            catch (InvalidOperationException)
            {
                return true;
            }
        }

        /// <summary>
        /// Quotes each argument by the rules the Windows C runtime uses to split a command line, so
        /// the child sees the same strings.
        /// </summary>
        internal static string JoinArguments(string[] arguments)
        {
            if (arguments == null || arguments.Length == 0)
                return string.Empty;

            var commandLine = new StringBuilder();

            foreach (var argument in arguments)
            {
                if (commandLine.Length > 0)
                    commandLine.Append(' ');

                var text = argument ?? string.Empty;

                if (text.Length > 0 && text.IndexOfAny(new[] { ' ', '\t', '\n', '\v', '"' }) < 0)
                {
                    commandLine.Append(text);
                    continue;
                }

                commandLine.Append('"');
                var backslashes = 0;
                foreach (var character in text)
                {
                    if (character == '\\')
                    {
                        backslashes++;
                        continue;
                    }

                    // Backslashes before a quote are doubled and the quote escaped.
                    commandLine.Append('\\', character == '"' ? backslashes * 2 + 1 : backslashes);
                    commandLine.Append(character);
                    backslashes = 0;
                }
                // Backslashes before the closing quote are doubled.
                commandLine.Append('\\', backslashes * 2);
                commandLine.Append('"');
            }

            return commandLine.ToString();
        }

        private static JaldaLinCompanionPlatformProcessLaunchException CreateLaunchException(string message, int? exitCode, LimitedTextCollector standardOutput, LimitedTextCollector standardError)
        {
            return new JaldaLinCompanionPlatformProcessLaunchException(message)
            {
                ExitCode       = exitCode,
                StandardOutput = standardOutput.Text,
                StandardError  = standardError.Text
            };
        }

        private static Form CreateErrorMessageForm(string message, string title)
        {
            var form = new Form
            {
                Text            = title,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition   = FormStartPosition.CenterScreen,
                MinimizeBox     = false,
                MaximizeBox     = false,
                ShowInTaskbar   = true,
                TopMost         = true,
                AutoSize        = true,
                AutoSizeMode    = AutoSizeMode.GrowAndShrink,
                Padding         = new Padding(12)
            };

            var layout = new TableLayoutPanel
            {
                ColumnCount  = 2,
                RowCount     = 2,
                AutoSize     = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Dock         = DockStyle.Fill
            };

            var icon = new PictureBox
            {
                Image    = SystemIcons.Error.ToBitmap(),
                SizeMode = PictureBoxSizeMode.AutoSize,
                Margin   = new Padding(0, 0, 12, 0)
            };

            var text = new Label
            {
                Text        = message,
                AutoSize    = true,
                MaximumSize = new Size(480, 0)
            };

            var okButton = new Button
            {
                Text         = "OK",
                DialogResult = DialogResult.OK,
                Anchor       = AnchorStyles.Right,
                Margin       = new Padding(0, 12, 0, 0)
            };

            layout.Controls.Add(icon, 0, 0);
            layout.Controls.Add(text, 1, 0);
            layout.Controls.Add(okButton, 1, 1);
            form.Controls.Add(layout);
            form.AcceptButton = okButton;
            form.CancelButton = okButton;

            return form;
        }

        /// <summary>
        /// Reads a redirected stream to its end, keeping at most a given number of characters.
        /// </summary>
        private sealed class LimitedTextCollector
        {
            private readonly int? _maxCharacters;
            private readonly StringBuilder _text = new StringBuilder();
            private bool _hasData;

            public LimitedTextCollector(int? maxCharacters)
            {
                _maxCharacters = maxCharacters;
            }

            public bool HasData
            {
                get { lock (_text) return _hasData; }
            }

            public string Text
            {
                get { lock (_text) return _text.ToString(); }
            }

            public async Task ReadToEndAsync(StreamReader reader)
            {
                var buffer = new char[4096];
                int read;

                while ((read = await reader.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
                {
                    lock (_text)
                    {
                        _hasData = true;

                        var room = _maxCharacters.HasValue ? Math.Max(0, _maxCharacters.Value - _text.Length) : read;
                        _text.Append(buffer, 0, Math.Min(room, read));
                    }
                }
            }
        }
    }
}
