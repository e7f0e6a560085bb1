/*
 * Exposes a single read-only flag, IsBrowserInDebugMode, for debug settings.
 */
namespace JaldaLin.Companion.Configuration
{
    public interface IDebugConfiguration
    {
        public bool IsBrowserInDebugMode { get; }
    }
}
