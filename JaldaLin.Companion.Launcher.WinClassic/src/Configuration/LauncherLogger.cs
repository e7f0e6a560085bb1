/*
 * Builds the launcher's logging pipeline: a Serilog logger writes to log.txt in the disk layout's
 * log folder and is wrapped in a Microsoft.Extensions.Logging factory. That factory is registered
 * in the container along with an open-generic ILogger<T> binding. The caller owns the returned
 * factory, and because the logger is added with dispose: true, disposing the factory also disposes
 * the Serilog logger.
 */
using JaldaLin.Companion.Configuration;
using JaldaLin.IO;
using JaldaLin.Ioc;
using JaldaLin.Validations;
using Microsoft.Extensions.Logging;
using Serilog;
using Serilog.Events;
using Serilog.Exceptions;
using System.IO;

namespace JaldaLin.Companion.Launcher.WinClassic.Configuration
{
    public static class LauncherLogger
    {
        public static ILoggerFactory CreateAndRegister(IComponentContainer ioc, IDiskLayoutConfiguration diskLayoutConfiguration)
        {
            Requires.NotNull(ioc, nameof(ioc));
            Requires.NotNull(diskLayoutConfiguration, nameof(diskLayoutConfiguration));

            // The folder is created first so the file sink has a directory to write into.
            FileSystemUtilities.CreateFolder(diskLayoutConfiguration.LogFolderPath);

            var seriLog =
                new LoggerConfiguration()
                    .MinimumLevel.Debug()
                    .Enrich.WithExceptionDetails()
                    .WriteTo.File(path: Path.Combine(diskLayoutConfiguration.LogFolderPath, "log.txt"), restrictedToMinimumLevel: LogEventLevel.Debug, fileSizeLimitBytes: diskLayoutConfiguration.LogFileSizeBytes, shared: true, retainedFileCountLimit: diskLayoutConfiguration.LogFileCount, rollOnFileSizeLimit: true, outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}")
                    .CreateLogger();

            var loggerFactory = LoggerFactory
                .Create(configure =>
                {
                    configure.SetMinimumLevel(LogLevel.Debug);
                    // Clearing the default providers leaves Serilog as the only output.
                    configure.ClearProviders();
                    configure.AddSerilog(seriLog, dispose: true);
                });

            ioc.BindToInstance(loggerFactory);
            // Lets classes take ILogger<T> through their constructors, with each closed type
            // created once on top of the registered factory.
            ioc.BindToImplementation(typeof(Logger<>), ComponentBindingScope.Singleton, typeof(ILogger<>));

            return loggerFactory;
        }
    }
}
