/*
 * Deletes the files in one directory whose names start with a prefix and whose last write is at
 * least a given number of minutes old. It returns how many files matched and how many were
 * deleted. A failed delete is logged and skipped. The optional token is checked after each file,
 * so a cancel stops the loop and still returns the partial counts. The overload without a prefix
 * delegates with an empty prefix.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;

using log4net;

namespace JaldaLin.Files
{
    /// <summary>
    /// Counts for one deletion run; both stay zero when the directory does not exist.
    /// </summary>
    public class DeletionResult
    {
        public int Total;
        public int Deleted;
    }

    public class TempFileUtilities
    {
        private readonly ILog _logger;
        
        public TempFileUtilities(ILog logger)
        {
            _logger = logger;
        }
        
        /// <summary>
        /// Delete All Images with the given filePrefix at the given path, the images must older than the given amount of minutes
        /// </summary>
        /// <param name="path"></param>
        /// <param name="filePrefix"></param>
        /// <param name="minimumAgeInMinutes"></param>
        public DeletionResult DeleteFiles(string path, string filePrefix, int minimumAgeInMinutes = 0, CancellationToken? cancellationToken = null)
        {
            // Example: prefix "thumb" gives the pattern "thumb*.*".
            var searchPattern = $"{filePrefix}*.*";
            if (Directory.Exists(path))
            {
                var directory = new DirectoryInfo(path);
                _logger.DebugFormat("Getting the list of files that can be deleted from: {0}", path);
                var files = directory.GetFiles(searchPattern)
                    .Where(x => DateTime.Now.Subtract(x.LastWriteTime).TotalMinutes >= minimumAgeInMinutes).ToArray();
                _logger.DebugFormat("Done getting the list of files that can be deleted from: {0}", path);
                var deleted = 0;
                for (var i = 0; i < files.Length; i++)
                {
                    try
                    {
                        _logger.DebugFormat("Deleting: {0}", files[i].FullName);
                        files[i].Delete();
                        _logger.DebugFormat("Done deleting: {0}", files[i].FullName);
                        ++deleted;
                    }
                    catch (Exception e)
                    {
                        _logger.Debug("Exception occured deleting file", e);
                        System.Diagnostics.Trace.WriteLine(e);
                    }
                    // Checked after the current file's attempt, so a cancel requested mid-run
                    // still lets that one file finish first.
                    if (cancellationToken != null && cancellationToken.Value.IsCancellationRequested)
                    {
                        _logger.DebugFormat($"File deletion on {path} has been canceled");
                        break;
                    }
                }
                
                _logger.DebugFormat("Deleted {0} out of {1} images from '{2}' with a filePrefix of '{3}'", deleted, files.Length, path, filePrefix);
                // A shortfall comes from failed deletes or an early cancel, and both raise this
                // warning.
                if(deleted != files.Length)
                {
                    _logger.WarnFormat("Could not delete all the files from '{0}' with a filePrefix of '{1}'", path, filePrefix);
                }
                
                return new DeletionResult
                {
                    Total = files.Length,
                    Deleted = deleted
                };
            }
            // A missing directory is not an error; it yields zero counts.
            return new DeletionResult();
        }

        /// <summary>
        /// Deletes all images older than the given amount of minutes
        /// </summary>
        /// <param name="path"></param>
        /// <param name="minimumAgeInMinutes"></param>
        public DeletionResult DeleteFiles(string path, int minimumAgeInMinutes = 0, CancellationToken? cancellationToken = null)
        {
            return this.DeleteFiles(path, string.Empty, minimumAgeInMinutes, cancellationToken);
        }

        public string GetTempFilename(string extension)
        {
            return string.Empty;
        }
    }
}
