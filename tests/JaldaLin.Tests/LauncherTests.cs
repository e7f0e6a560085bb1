using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Threading.Tasks;
using JaldaLin.Application.Ioc;
using JaldaLin.Companion;
using JaldaLin.Companion.Configuration;
using JaldaLin.Companion.Launcher;
using JaldaLin.Companion.Launcher.WinClassic;
using JaldaLin.Companion.Launcher.WinClassic.Configuration;
using JaldaLin.Companion.Launcher.WinClassic.Forms;
using JaldaLin.Companion.Services;
using JaldaLin.IO;
using JaldaLin.Ioc;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace JaldaLin.Tests
{
    public class LauncherTests
    {
        /// <summary>Saves, signed with the host's test key, a set that copies its a.txt to <paramref name="copied"/>.</summary>
        private static string SaveCopySet(CompanionHost host, string copied)
        {
            var setFolder = Path.Combine(host.Root, "set");
            Directory.CreateDirectory(setFolder);
            File.WriteAllText(Path.Combine(setFolder, "a.txt"), "payload");
            host.Resolve<IGlobalCompanionUpdatePackagingService>().SaveActions(new LauncherActionSet
            {
                Actions = new[] { new LauncherAction { ActionId = 1, ActionType = LauncherActionType.CopyFile, Source = "%CompanionExecutingActionSetFolderPath%/a.txt", Destination = copied } }
            }, setFolder);
            return setFolder;
        }

        [Fact]
        public async Task TheMainFormMapsTheOutcomeToAnExitCodeBehindTheLaunchersKey()
        {
            using (var host = new CompanionHost())
            using (var ioc = new AutofacApplicationComponentContainer())
            {
                var setFolder = SaveCopySet(host, Path.Combine(host.Root, "out", "b.txt"));

                // The launcher's own bindings, as Program makes them, with its signature key.
                IUnitOfWorkScope scope = null;
                var diskLayout = LauncherDiskLayoutConfiguration.CreateAndRegister(ioc);
                ioc.BindToInstance<ILoggerFactory>(NullLoggerFactory.Instance);
                ioc.BindToImplementation(typeof(Logger<>), ComponentBindingScope.Singleton, typeof(ILogger<>));
                typeof(Program).GetMethod("RegisterLauncherServices", BindingFlags.NonPublic | BindingFlags.Static)
                    .Invoke(null, new object[] { ioc, diskLayout, (Func<IUnitOfWorkScope>)(() => scope) });
                scope = ioc.Build();
                var launcherRunner = scope.Resolve<ILauncherActionSetRunner>();

                Assert.Equal(ExitCode.ActionSetFolderNotFound, await LauncherMainForm.ProcessActionSetAsync(launcherRunner, Path.Combine(host.Root, "missing"), NullLogger.Instance));
                Assert.Equal(ExitCode.GenericActionSetError, await LauncherMainForm.ProcessActionSetAsync(launcherRunner, setFolder, NullLogger.Instance));
                Assert.False(File.Exists(Path.Combine(host.Root, "out", "b.txt")));
                Assert.Equal(ExitCode.NoError, await LauncherMainForm.ProcessActionSetAsync(host.Resolve<ILauncherActionSetRunner>(), setFolder, NullLogger.Instance));
            }
        }

        [Fact]
        public async Task TheRunnerRunsAnActionSetFromAFolderAndFromAPackageFile()
        {
            using (var host = new CompanionHost())
            {
                var copied = Path.Combine(host.Root, "out", "b.txt");
                var setFolder = SaveCopySet(host, copied);
                var package = Path.Combine(host.Root, "set.zip");
                FileSystemUtilities.Compress(setFolder, package);
                // As archivers make them: from the folder's path with its trailing separator, with a folder entry.
                var toolPackage = Path.Combine(host.Root, "tool-set.zip");
                FileSystemUtilities.Compress(setFolder + Path.DirectorySeparatorChar, toolPackage);
                using (var archive = new ZipArchive(File.Open(toolPackage, FileMode.Open), ZipArchiveMode.Update))
                {
                    archive.CreateEntry("docs/");
                }

                foreach (var actionSetPath in new[] { setFolder, package, toolPackage })
                {
                    var result = await host.Resolve<ILauncherActionSetRunner>().ProcessActionSetAsync(actionSetPath);
                    Assert.True(result.IsSuccessful, string.Join(Environment.NewLine, Array.ConvertAll(result.ActionResults, r => r.ErrorDetails)));
                    Assert.Equal("payload", File.ReadAllText(copied));
                    File.Delete(copied);
                }

                // A package goes through the same signature check: one whose signature does not match is refused.
                File.WriteAllText(Path.Combine(setFolder, CompanionConstants.DefaultActionSetSignatureFileName), Convert.ToBase64String(new byte[256]));
                FileSystemUtilities.Compress(setFolder, package, CompressOptions.Overwrite);
                Assert.False((await host.Resolve<ILauncherActionSetRunner>().ProcessActionSetAsync(package)).IsSuccessful);
                Assert.False(File.Exists(copied));
            }
        }
    }
}
