/*
 * Processes a launcher action set found at a folder or file path and returns its result.
 */
using System.Threading.Tasks;

namespace JaldaLin.Companion.Launcher
{
    public interface ILauncherActionSetRunner
    {
        public Task<LauncherActionSetResult> ProcessActionSetAsync(
            string actionsFolderOrFilePath
        );
    }
}
