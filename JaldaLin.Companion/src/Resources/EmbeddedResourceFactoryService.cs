/*
 * Supplies the main window icon as a stream read from this assembly's embedded resources, through
 * one shared store anchored on this class's type.
 */
using System.IO;

using JaldaLin.Utility;

namespace JaldaLin.Companion.Resources
{
    public static class EmbeddedResourceFactoryService
    {
        public static Stream GetMainWindowIconStream ()
        {
            // The store is built once in a static field and reused on every call.
            return _resourceStore.GetStream (MainWindowIconResourceName);
        }

        // private consts
        private const string MainWindowIconResourceName = "MainIcon.ico";

        // private members
        private static readonly EmbeddedResourceStore _resourceStore = new EmbeddedResourceStore (typeof (EmbeddedResourceFactoryService));
    }
}
