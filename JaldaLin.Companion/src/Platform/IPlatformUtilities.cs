using System.Threading.Tasks;

using JaldaLin.Companion.Launcher;
using JaldaLin.Ioc;

namespace JaldaLin.Companion.Platform
{
   /// <summary>
   /// Defines a platform utilities service.
   /// </summary>
   public interface IPlatformUtilities
   {
      /// <summary>
      /// Displays an error message.
      /// </summary>
      /// <param name="message">The error message.</param>
      /// <param name="title">The error message prefix title.</param>
      /// <param name="maxDisplayMilliseconds">The time period the message is displayed for.</param>
      /// <returns>The task handling this operation.</returns>
      Task DisplayErrorMessageAsync(string message, string title, int? maxDisplayMilliseconds);

      /// <summary>
      /// Throws an exception if run in an elevated security context.
      /// </summary>
      Task AssertNotElevatedContextAsync();

      /// <summary>
      /// Launches the specified process and arguments.
      /// </summary>
      /// <param name="launchProcessInfo">The launch process info.</param>
      /// <returns>The task handling this operation.</returns>
      Task LaunchProcessAsync(LaunchProcessInfo launchProcessInfo);

      /// <summary>
      /// Releases the named global mutex held by the current process.
      /// </summary>
      /// <param name="mutexName">The mutex name.</param>
      /// <returns>The task handling this operation.</returns>
      Task ReleaseMutexAsync(string mutexName);

      /// <summary>
      /// Acquires the named global mutex for the current process.
      /// </summary>
      /// <param name="mutexName">The mutex name.</param>
      /// <param name="waitMilliseconds">The maximum time to wait for the mutext, otherwise throw a TimeoutError.</param>
      /// <returns>The task handling this operation.</returns>
      Task AcquireMutexAsync(string mutexName, int? waitMilliseconds);

      /// <summary>
      /// Attempts to terminate the process related to the destination file path.
      /// </summary>
      /// <param name="destinationFilePath">The file path used to determine the process.</param>
      /// <param name="killProcess">Value indicating whether to terminate the process by kill signal or not.</param>
      /// <param name="waitForProcessCloseMilliseconds">Milliseconds to wait for process teardown before force terminating.</param>
      void TerminateProcess(string destinationFilePath, bool killProcess, int waitForProcessCloseMilliseconds);

      /// <summary>
      /// Moves the specified file or folder to the recycle bin using the specified options.
      /// </summary>
      /// <param name="path">The file or folder to move.</param>
      /// <param name="allowUserInteraction">Indicates whether or not to provide an error or confirmation dialog boxes if an operation cannot be performed..</param>
      /// <returns>The task handling this operation.</returns>
      Task MoveToRecycleBin(string path, bool allowUserInteraction);
   }
}
