/*
 * Describes where the launcher keeps its files on disk. It places the application root under the
 * current user's local application data folder and names the log folder, while the other paths
 * come from the base class. An instance can only be obtained through CreateAndRegister, which also
 * binds it in the container.
 */
using JaldaLin.Companion.Configuration;
using JaldaLin.Ioc;
using System;
using System.IO;

namespace JaldaLin.Companion.Launcher.WinClassic.Configuration
{
    /// <summary>
    /// All launcher files sit under LocalApplicationData\EltaLinTechnologies\JaldaLinCompanion,
    /// with logs in the "Launcher" log folder.
    /// </summary>
    internal class LauncherDiskLayoutConfiguration : CommonWinClassicDiskLayoutConfiguration, IDiskLayoutConfiguration
    {
        private const string CompanyName = "EltaLinTechnologies";
        private const string ProductName = "JaldaLinCompanion";

        protected override string ApplicationRootFolder =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), CompanyName, ProductName);

        protected override string LogFolderName => "Launcher";

        public override string LauncherFolderPath => base.LauncherFolderPath;

        /// <summary>
        /// Private so that every instance is created by CreateAndRegister and is therefore
        /// registered.
        /// </summary>
        private LauncherDiskLayoutConfiguration()
        {
        }

        public static LauncherDiskLayoutConfiguration CreateAndRegister(IComponentContainer ioc)
        {
            var instance = new LauncherDiskLayoutConfiguration();
            // Binding the same object that is returned keeps the caller's copy and the one the
            // container resolves identical.
            ioc.BindToInstance<IDiskLayoutConfiguration>(instance);
            return instance;
        }
    }
}
