/*
 * Builds the logging pipeline by making sure the log folder exists and then creating a Serilog
 * file logger and a DebugLogger. It joins both into one ILoggerFactory and registers the factory,
 * the open generic Logger<T> and the DebugLogger in the container. The disk layout configuration
 * must already be available, because it supplies the log path, the size limit and the file count.
 */
using JaldaLin.Companion.Configuration;
using JaldaLin.Companion.Services;
using JaldaLin.IO;
using JaldaLin.Ioc;
using JaldaLin.Validations;
using Microsoft.Extensions.Logging;
using Serilog;
using Serilog.Events;
using Serilog.Exceptions;
using System.IO;

namespace JaldaLin.Companion.Application.WinClassic.Configuration
{
	public static class MainAppLogger
	{
		public static ILoggerFactory CreateAndRegister(IComponentContainer ioc, IDiskLayoutConfiguration diskLayoutConfiguration)
		{
			Requires.NotNull<IComponentContainer>(ioc, nameof(ioc));
			Requires.NotNull<IDiskLayoutConfiguration>(diskLayoutConfiguration, nameof(diskLayoutConfiguration));

			// The folder is created before Serilog opens log.txt inside it.
			FileSystemUtilities.CreateFolder(diskLayoutConfiguration.LogFolderPath);

			var debugLogger = new DebugLogger();

			var seriLog =
				new LoggerConfiguration()
					.MinimumLevel.Debug()
					.Enrich.WithExceptionDetails()
					.WriteTo.File(
						Path.Combine(diskLayoutConfiguration.LogFolderPath, "log.txt"),
						restrictedToMinimumLevel: LogEventLevel.Debug,
						shared: true,
						rollOnFileSizeLimit: true,
						fileSizeLimitBytes: diskLayoutConfiguration.LogFileSizeBytes,
						retainedFileCountLimit: diskLayoutConfiguration.LogFileCount)
					.CreateLogger();

			var factory = LoggerFactory.Create(
				configure =>
				{
					configure.SetMinimumLevel(LogLevel.Debug);
					// Removing the default providers leaves exactly two sinks: the Serilog file
					// logger and the debug logger.
					configure.ClearProviders();
					// With dispose set to true, disposing the factory also disposes the Serilog
					// logger and flushes the file.
					configure.AddSerilog(seriLog, dispose: true);
					configure.AddProvider(debugLogger);
				});

			//now bind the logger lifetimes to the container
			ioc.BindToInstance<ILoggerFactory>(factory);
			// Each ILogger<T> request yields a new Logger<T> for that type.
			ioc.BindToImplementation(typeof(Logger<>), ComponentBindingScope.Transient, typeof(ILogger<>));

			ioc.BindToInstance<DebugLogger>(debugLogger);

			return factory;
		}
	}
}
