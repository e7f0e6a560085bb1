/*
 * Opens the taskbar notification icon embedded in this assembly as a stream and checks it with
 * Requires.NotNull; the caller disposes the stream.
 */
using System.IO;
using JaldaLin.Validations;

namespace JaldaLin.Companion.Application.WinClassic.Resources
{
    public class EmbeddedResourceFactoryService
    {
        public Stream GetTaskbarNotificationIconStream()
        {
            var icon = typeof(EmbeddedResourceFactoryService).Assembly.GetManifestResourceStream(EmbeddedResourceResolver.TaskbarNotificationIconName);

            Requires.NotNull(icon, nameof(icon));

            return icon;
        }
    }
}
