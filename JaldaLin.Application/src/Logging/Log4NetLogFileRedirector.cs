using System;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using log4net;
using log4net.Appender;

namespace JaldaLin.Application.Logging
{
    /// <summary>
    /// Helper class that redirects Log4Net log files to a specified location.
    /// </summary>
    public class Log4NetLogFileRedirector
    {
        /// <summary>
        /// Setup Log4Net log file redirections to a specific desired directory.
        /// </summary>
        /// <param name="logLocation">the configuration user level under which the log file should be redirected.</param>
        [SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
        public static void Setup(ConfigurationUserLevel logLocation)
        {
            // The folder comes from the user-level config file path for the requested level, for
            // example the roaming or local per-user application data folder.
            var config = ConfigurationManager.OpenExeConfiguration(logLocation);
            var logDir = Path.GetDirectoryName(config.FilePath);
            if (string.IsNullOrEmpty(logDir))
            {
                throw new InvalidOperationException(string.Format("Log path could not be inferred from {0}", logLocation));
            }

            if (!Directory.Exists(logDir))
            {
                Directory.CreateDirectory(logDir);
            }

            var fileAppenders = LogManager.GetRepository().GetAppenders().
                OfType<FileAppender>();

            foreach (var fileAppender in fileAppenders)
            {
                var file = fileAppender.File;
                // A file appender without a file name aborts the whole setup, and appenders
                // already processed stay redirected.
                if (string.IsNullOrEmpty(file))
                {
                    throw new ConfigurationErrorsException(
                        $"File appender '{fileAppender.Name}' has no file name set up.");
                }

                // Only the file name is kept, so "logs\app.log" becomes "<logDir>\app.log".
                fileAppender.File = Path.Combine(logDir, Path.GetFileName(file));

                // New File settings only take effect once ActivateOptions reopens the file.
                fileAppender.ActivateOptions();
            }

        }
    }
}
