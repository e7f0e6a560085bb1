/*
 * Hands out icon streams read from resources embedded with this class; the taskbar notification
 * icon and the main window icon use the same resource name, so both return the same icon data.
 */
using JaldaLin.Utility;
using System.IO;

namespace JaldaLin.Companion.Application.WinClassic.Resources
{
    public class EmbeddedResourceFactoryService
    {
        private const string TaskbarNotificationIconResourceName = "MainIcon.ico";

        private const string MainWindowIconResourceName = "MainIcon.ico";

        private readonly EmbeddedResourceStore _resourceStore;

        public EmbeddedResourceFactoryService()
        {
            // Passes this type so the store can find resources relative to it.
            _resourceStore = new EmbeddedResourceStore(typeof(EmbeddedResourceFactoryService));
        }

        public Stream GetTaskbarNotificationIconStream()
        {
            return _resourceStore.GetStream(TaskbarNotificationIconResourceName);
        }

        public Stream GetMainWindowIconStream()
        {
            return _resourceStore.GetStream(MainWindowIconResourceName);
        }
    }
}
