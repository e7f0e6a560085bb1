using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using JaldaLin.Cryptography;
using JaldaLin.Extensions;
using JaldaLin.Validations;
using Microsoft.Extensions.Logging;

namespace JaldaLin.IO
{
    /// <summary>
    /// <para>Provides a set of productivity methods related to File System manipulation and navigation.</para>
    /// </summary>
    public static class FileSystemUtilities
    {
        #region Constants and Static Fields

        /// <summary>
        /// <para>Defines the replacement string to use when replacing illegal file path characters using the
        /// <see cref="SanitizeFileName"/> method.</para>
        /// </summary>
        private const string _fileNameSanitizeReplacement = "_";

        /// <summary>
        /// <para>Defines a regular expression used to ensure that only valid file name characters exist within a
        /// given file name, excluding the extension.</para>
        /// </summary>
        private static readonly Regex _fileNameStrictSanitizeRegex =
            new Regex(@"[^a-zA-Z0-9\(\)\[\]_\-\$\~\'\`\&\@\# ]+", RegexOptions.Singleline | RegexOptions.Compiled);

        /// <summary>
        /// <para>Defines a regular expression used to ensure that only valid file name characters exist within a
        /// given file name, excluding the extension.</para>
        /// </summary>
        private static readonly Regex _fileNamePermissiveSanitizeRegex =
            new Regex(
                FormattableString.Invariant(
                    $"[{Regex.Escape(new string(Path.GetInvalidFileNameChars().Concat(Path.GetInvalidPathChars()).Concat(new[] {'%', '.'}).ToArray()))}]+"),
                RegexOptions.Singleline | RegexOptions.Compiled);

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// <para>Returns the base-64 CRC hash of the specified file on the disk.</para>
        /// </summary>
        /// <param name="filePath">The path to the file on the disk.</param>
        /// <returns>The CRC hash of the file contents.</returns>
        public static string CRC(string filePath)
        {
            Requires.FileExists(filePath, "filePath");

            using (var fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // FileShare.Read lets other readers keep the file open while it is hashed. Opening
                // fails if another handle already has write access.
                return CRC(fileStream);
            }
        }

        /// <summary>
        /// <para>Returns the base-64 CRC hash of the specified data stream.</para>
        /// </summary>
        /// <param name="stream">The stream from which to extract the CRC hash.</param>
        /// <returns>The CRC hash of the stream contents.</returns>
        public static string CRC(Stream stream)
        {
            Requires.NotNull(stream, "stream");

            using (var cryptoAlgorithm = new JaldaLinCrc32CHashAlgorithm(true))
            {
                // ComputeHash reads from the stream's current position to its end and does not
                // dispose the stream. The caller keeps ownership of it.
                var hashBytes = cryptoAlgorithm.ComputeHash(stream);
                return Convert.ToBase64String(hashBytes);
            }
        }

        /// <summary>
        /// <para>Returns the base-64 MD5 hash of the specified file on the disk.</para>
        /// </summary>
        /// <param name="filePath">The path to the file on the disk.</param>
        /// <returns>The MD5 hash of the file contents.</returns>
        [Obsolete("This hashing algorithm should not be used. Use SHA512 instead.")]
        public static string MD5(string filePath)
        {
            Requires.FileExists(filePath, "filePath");

            using (var fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return MD5(fileStream);
            }
        }

        /// <summary>
        /// <para>Returns the base-64 MD5 hash of the specified data stream.</para>
        /// </summary>
        /// <param name="stream">The stream from which to extract the MD5 hash.</param>
        /// <returns>The MD5 hash of the stream contents.</returns>
        [Obsolete("This hashing algorithm should not be used. Use SHA512 instead.")]
        public static string MD5(Stream stream)
        {
            Requires.NotNull(stream, "stream");

            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                // As with CRC(Stream), hashing starts at the current position, and the stream
                // stays open.
                var hashBytes = md5.ComputeHash(stream);
                return Convert.ToBase64String(hashBytes);
            }
        }

        /// <summary>
        /// <para>Returns the base-64 SHA512 hash of the specified file on the disk.</para>
        /// </summary>
        /// <param name="filePath">The path to the file on the disk.</param>
        /// <returns>The SHA512 hash of the file contents.</returns>
        public static string SHA512(string filePath)
        {
            Requires.FileExists(filePath, "filePath");

            using (var fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return SHA512(fileStream);
            }
        }

        /// <summary>
        /// <para>Returns the base-64 SHA512 hash of the specified data stream.</para>
        /// </summary>
        /// <param name="stream">The stream from which to extract the SHA512 hash.</param>
        /// <returns>The SHA512 hash of the stream contents.</returns>
        public static string SHA512(Stream stream)
        {
            Requires.NotNull(stream, "stream");

            using (var sha512 = System.Security.Cryptography.SHA512.Create())
            {
                var hashBytes = sha512.ComputeHash(stream);
                // The 64 hash bytes encode to an 88-character base-64 string.
                return Convert.ToBase64String(hashBytes);
            }
        }

        /// <summary>
        /// <para>Modifies the file name (and folder path) of the specified file path with the reserved characters
        /// replaced to prevent errors due to the file name containing reserved characters, specifically the '%' and
        /// '.' characters.</para>
        /// <para>This method uses permissive rules, replacing <b>more</b> characters with sanitized file, extension,
        /// and/or folder names to increase the likelyhood of avoiding an exception, with the user accepting a
        /// performance hit when performing this replacement.</para>
        /// </summary>
        /// <param name="fileNameWithoutExtension">
        /// <para>The name of a file <b>without</b> the extension to be made safe by replacing reserved and/or illegal
        /// characters.</para>
        /// <para>It may be <c>null</c> or empty, in which case the replacement will be used as the <c>file name</c>.</para>
        /// <para>It <b>should not</b> contain the extension, otherwise you should use the
        /// <see cref="PermissiveSanitizeFileName"/> method instead which sanitizes both the extension and file name.</para>
        /// </param>
        /// <param name="emptyFileNameReplacement">
        /// <para>The string to use in replace of the specified <paramref name="fileNameWithoutExtension"/> if it is
        /// <c>null</c> or empty.</para>
        /// </param>
        /// <returns>
        /// <para>The new string with the modified file name (and folder path) with the reserved characters replaced.</para>
        /// </returns>
        public static string PermissiveSanitizeFileNameWithoutExtension(string fileNameWithoutExtension,
            string emptyFileNameReplacement = "file")
        {
            // An empty replacement is accepted here and yields an empty name.
            Requires.NotNull(emptyFileNameReplacement, "emptyFileNameReplacement");

            return InternalSanitizeFileNamePart(fileNameWithoutExtension, emptyFileNameReplacement,
                true);
        }

        /// <summary>
        /// <para>Modifies the specified file extension to be made safe by replacing reserved and/or illegal characters.</para>
        /// </summary>
        /// <param name="fileExtension">
        /// <para>The extension of a file to be made safe by replacing reserved and/or illegal characters.</para>
        /// <para>It may be <c>null</c> or empty, in which case the replacement will be used as the <c>extension</c>.</para>
        /// <para>It <b>may</b> not contain the dot character, in which case the dot will be added as necessary after
        /// being sanitized.</para>
        /// </param>
        /// <param name="emptyExtensionReplacement">
        /// <para>The string to use in replace of the specified <paramref name="fileExtension"/> if it is <c>null</c>
        /// or empty.</para>
        /// <para>This method will guarantee that if the replacement is used, the extension <b>will not</b> contain the
        /// dot character.</para>
        /// </param>
        /// <returns>
        /// <para>The new string with the modified extension with the reserved characters replaced.</para>
        /// <para>This method will guarantee that the extension <b>will not</b> contain the dot character.</para>
        /// </returns>
        public static string SanitizeFileExtension(string fileExtension, string emptyExtensionReplacement = "dat")
        {
            Requires.NotNullOrEmpty(emptyExtensionReplacement, "emptyExtensionReplacement");

            // Leading and trailing dots are stripped before sanitizing, so ".TXT" gives "txt" and
            // ".tar.gz" gives "tar_gz". This method always applies the strict rules.
            var sanitizedFileExtension = InternalSanitizeFileNamePart(fileExtension?.Trim('.'),
                emptyExtensionReplacement, false);
            return sanitizedFileExtension.ToLowerInvariant();
        }

        /// <summary>
        /// <para>Modifies the file name (and folder path) of the specified file path with the reserved characters
        /// replaced to prevent errors due to the file name containing reserved characters, specifically the '%' and
        /// '.' characters.</para>
        /// <para>This method uses strict rules, by replacing characters unanimously rendered illegal or hazardous,
        /// therefore limiting the replaced set with sanitized file and/or folder names accepting a higher but
        /// unknown probability of exceptions in favor of a faster executed algorithm.</para>
        /// </summary>
        /// <param name="fileNameWithoutExtension">
        /// <para>The name of a file <b>without</b> the extension to be made safe by replacing reserved and/or illegal
        /// characters.</para>
        /// <para>It may be <c>null</c> or empty, in which case the replacement will be used as the <c>file name</c>.</para>
        /// <para>It <b>should not</b> contain the extension, otherwise you should use the <see cref="StrictSanitizeFileName"/>
        /// method instead which sanitizes both the extension and file name.</para>
        /// </param>
        /// <param name="emptyFileNameReplacement">
        /// <para>The string to use in replace of the specified <paramref name="fileNameWithoutExtension"/> if it is
        /// <c>null</c> or empty.</para>
        /// </param>
        /// <returns>
        /// <para>The new string with the modified file name (and folder path) with the reserved characters replaced.</para>
        /// </returns>
        public static string SanitizeFileNameWithoutExtension(string fileNameWithoutExtension,
            string emptyFileNameReplacement = "file")
        {
            Requires.NotNull(emptyFileNameReplacement, "emptyFileNameReplacement");

            return InternalSanitizeFileNamePart(fileNameWithoutExtension, emptyFileNameReplacement,
                false);
        }

        /// <summary>
        /// <para>Modifies the file name (and folder path) of the specified file path with the reserved characters
        /// replaced to prevent errors due to the file name containing reserved characters, specifically the '%' and
        /// '.' characters.</para>
        /// <para>This method uses permissive rules, replacing <b>more</b> characters with sanitized file, extension,
        /// and/or folder names to increase the likelyhood of avoiding an exception, with the user accepting a
        /// performance hit when performing this replacement.</para>
        /// </summary>
        /// <param name="fileName">
        /// <para>The name of a file <b>with or without</b> the extension to be made safe by replacing reserved and/or
        /// illegal characters.</para>
        /// <para>It may be <c>null</c> or empty, in which case the replacement will be used as the <c>file name</c>.</para>
        /// </param>
        /// <param name="emptyFileNameReplacement">
        /// <para>The string to use in replace of the specified <paramref name="fileName"/> if it is <c>null</c> or empty.</para>
        /// </param>
        /// <param name="emptyFileExtensionReplacement">
        /// <para>The string to use in replace of the specified <paramref name="fileName"/> if it is <c>null</c> or empty.</para>
        /// </param>
        /// <returns>
        /// <para>The new string with the modified file name (and folder path) with the reserved characters replaced.</para>
        /// </returns>
        public static string PermissiveSanitizeFileName(string fileName, string emptyFileNameReplacement = "file",
            string emptyFileExtensionReplacement = "dat")
        {
            Requires.NotNull(emptyFileNameReplacement, "emptyFileNameReplacement");
            Requires.NotNull(emptyFileExtensionReplacement, "emptyFileExtensionReplacement");

            return InternalSanitizeFileName(fileName, emptyFileNameReplacement,
                emptyFileExtensionReplacement, true);
        }

        /// <summary>
        /// <para>Modifies the file name (and folder path) of the specified file path with the reserved characters
        /// replaced to prevent errors due to the file name containing reserved characters, specifically the '%' and
        /// '.' characters.</para>
        /// <para>This method uses strict rules, by replacing characters unanimously rendered illegal or hazardous,
        /// therefore limiting the replaced set with sanitized file and/or folder names accepting a higher but
        /// unknown probability of exceptions in favor of a faster executed algorithm.</para>
        /// </summary>
        /// <param name="fileName">
        /// <para>The name of a file <b>with or without</b> the extension to be made safe by replacing reserved and/or
        /// illegal characters.</para>
        /// <para>It may be <c>null</c> or empty, in which case the replacement will be used as the <c>file name</c>.</para>
        /// </param>
        /// <param name="emptyFileNameReplacement">
        /// <para>The string to use in replace of the specified <paramref name="fileName"/> if it is <c>null</c> or empty.</para>
        /// </param>
        /// <param name="emptyFileExtensionReplacement">
        /// <para>The string to use in replace of the specified <paramref name="fileName"/> if it is <c>null</c> or empty.</para>
        /// </param>
        /// <returns>
        /// <para>The new string with the modified file name (and folder path) with the reserved characters replaced.</para>
        /// </returns>
        public static string SanitizeFileName(string fileName, string emptyFileNameReplacement = "file",
            string emptyFileExtensionReplacement = "dat")
        {
            Requires.NotNull(emptyFileNameReplacement, "emptyFileNameReplacement");
            Requires.NotNull(emptyFileExtensionReplacement, "emptyFileExtensionReplacement");

            return InternalSanitizeFileName(fileName, emptyFileNameReplacement,
                emptyFileExtensionReplacement, false);
        }

        /// <summary>
        /// <para>Moves the specified file from the source folder to the destination folder, optionally avoiding a
        /// file move on the same disk.</para>
        /// </summary>
        /// <param name="sourceFileName">The full file path for the source file to move.</param>
        /// <param name="destinationFileName">The full file path for the destination file to overwrite.</param>
        /// <param name="overwrite">Specifies whether or not to overwrite any existing file on the destination path.</param>
        public static void MoveFile(string sourceFileName, string destinationFileName, bool overwrite = false)
        {
            Requires.FileExists(sourceFileName, "sourceFileName");
            Requires.NotNullOrEmpty(destinationFileName, "destinationFileName");
            Requires.Argument(Path.IsPathRooted(sourceFileName), "sourceFileName",
                "An invalid path '" + sourceFileName + "' was used for a file copy operation");
            Requires.Argument(Path.IsPathRooted(destinationFileName), "destinationFileName",
                "An invalid path '" + destinationFileName + "' was used for a file copy operation");
            Requires.Argument(overwrite || !File.Exists(destinationFileName), "destinationFileName",
                "The destination file '" + destinationFileName + "' already exists");

            // The destination folder must exist before File.Move runs.
            CreateFolderFromFileName(destinationFileName);

            if (overwrite)
            {
                // File.Move on .NET Framework cannot overwrite, so an existing destination is
                // deleted first, with DeleteFile clearing its read-only flag.
                DeleteFile(destinationFileName);
            }

            // All attributes of the source are replaced with Normal, so flags such as read-only or
            // hidden do not carry over to the moved file.
            File.SetAttributes(sourceFileName, FileAttributes.Normal);
            File.Move(sourceFileName, destinationFileName);
        }

        /// <summary>
        /// <para>Creates the folder(s) (and all sub folders) for the specified file name based on its containing folder
        /// path.</para>
        /// </summary>
        /// <param name="fileName">The name of the file with a full file path.</param>
        public static void CreateFolderFromFileName(string fileName)
        {
            Requires.NotNullOrWhiteSpace(fileName, "fileName");

            var folderPath = Path.GetDirectoryName(fileName);
            CreateFolder(folderPath);
        }

        /// <summary>
        /// <para>Deletes all of the files within the specified folder and optionally also removes the folder itself.</para>
        /// </summary>
        /// <param name="path">The directory path for a disk folder to delete.</param>
        /// <param name="deleteOptions">A <see cref="DeleteOptions"/> value specifying how the folder should be deleted.</param>
        public static void DeleteFolder(string path, DeleteOptions deleteOptions = DeleteOptions.None)
        {
            // Ignore the request if the source or destination arguments are empty, or the source folder does not exist.
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                // A null, empty or missing path does nothing rather than raising an error.
                return;
            }

            // Only not-found exceptions are swallowed. Access and sharing errors propagate to the
            // caller.
            try
            {
                // Subfolders are removed recursively with DeleteOptions.None, so each one is
                // deleted entirely, itself included.
                if (!deleteOptions.HasFlag(DeleteOptions.DoNotDeleteSubDirectories))
                {
                    // Delete folders first because more folders can appear within folders while the call is running.
                    var folders = Directory.GetDirectories(path);
                    foreach (var folder in folders)
                    {
                        DeleteFolder(folder, DeleteOptions.None);
                    }
                }

                // Delete files on the source folder.
                var files = Directory.GetFiles(path);
                foreach (var file in files)
                {
                    // DeleteFile clears the read-only flag on each file. A recursive directory
                    // delete fails on read-only files, so emptying the folder this way lets the
                    // final Delete succeed.
                    DeleteFile(file);
                }

                if (!deleteOptions.HasFlag(DeleteOptions.DoNotDeleteRootFolder))
                {
                    // Recursive delete the all files within the destination folder (which should be empty if we are asynchronous here).
                    var directoryInfo = new DirectoryInfo(path);
                    // The read-only flag is cleared on the folder itself. Delete(true) also
                    // removes anything that appeared in it after the listings above.
                    directoryInfo.Attributes &= ~FileAttributes.ReadOnly;
                    directoryInfo.Delete(true);
                }
            }
                // We ignore file not found and directory not found exceptions because it means we already successfully deleted the file or directory!
            catch (FileNotFoundException)
            {
            }
            catch (DirectoryNotFoundException)
            {
            }
        }

        /// <summary>
        /// <para>Creates the specified folder (and all subfolders) if it does not exist.</para>
        /// </summary>
        /// <param name="path">The path to the folder to create.</param>
        public static void CreateFolder(string path)
        {
            Requires.NotNullOrWhiteSpace(path, "path");

            Directory.CreateDirectory(path);
        }

        /// <summary>
        /// <para>Copies the specified file from the source folder to the destination folder.</para>
        /// </summary>
        /// <param name="sourceFileName">The full file path for the source file to copy.</param>
        /// <param name="destinationFileName">The full file path for the destination file to overwrite.</param>
        /// <param name="overwrite">Specifies whether or not to overwrite any existing file on the destination path.</param>
        public static void CopyFile(string sourceFileName, string destinationFileName, bool overwrite = false)
        {
            Requires.FileExists(sourceFileName, "sourceFileName");
            Requires.NotNullOrEmpty(destinationFileName, "destinationFileName");
            Requires.Argument(Path.IsPathRooted(sourceFileName), "sourceFileName",
                "An invalid path '" + sourceFileName + "' was used for a file copy operation");
            Requires.Argument(Path.IsPathRooted(destinationFileName), "destinationFileName",
                "An invalid path '" + destinationFileName + "' was used for a file copy operation");
            Requires.Argument(overwrite || !File.Exists(destinationFileName), "destinationFileName",
                "The destination file '" + destinationFileName + "' already exists");

            if (overwrite)
            {
                // Deleting first clears any read-only flag on the destination, which File.Copy
                // would otherwise refuse to overwrite.
                DeleteFile(destinationFileName);
            }

            CreateFolderFromFileName(destinationFileName);
            File.Copy(sourceFileName, destinationFileName, overwrite);
        }

        /// <summary>
        /// <para>Recursively copies the specified folder from the source folder to the destination folder.</para>
        /// </summary>
        /// <param name="sourceFolder">The full source folder path for the folder to copy.</param>
        /// <param name="destinationFolder">The full destination folder path for the folder to overwrite.</param>
        /// <param name="copyFolderOptions">A <see cref="CopyFolderOptions"/> value specifying how the folder should be copied.</param>
        public static void CopyFolder(string sourceFolder, string destinationFolder,
            CopyFolderOptions copyFolderOptions = CopyFolderOptions.None)
        {
            Requires.DirectoryExists(sourceFolder, "sourceFolder");
            Requires.NotNullOrEmpty(destinationFolder, "destinationFolder");
            Requires.Argument(Path.IsPathRooted(sourceFolder), "sourceFolder",
                "An invalid path '" + sourceFolder + "' was used for a folder copy operation");
            Requires.Argument(Path.IsPathRooted(destinationFolder), "destinationFolder",
                "An invalid path '" + destinationFolder + "' was used for a folder copy operation");

            // The destination is created before the source is listed. When it lies inside the
            // source, it appears among the subfolders and is excluded by the check below.
            CreateFolder(destinationFolder);

            var folder = new DirectoryInfo(sourceFolder);
            // The full path is compared with DirectoryInfo.FullName, which is always absolute.
            var destinationFolderPath = Path.GetFullPath(destinationFolder);

            // Process subdirectories if we are supposed to copy them as well.
            if (!copyFolderOptions.HasFlag(CopyFolderOptions.DoNotCopySubDirectories))
            {
                var subFolders = folder.GetDirectories();
                foreach (var subFolder in subFolders)
                {
                    // Ignore hidden directories.
                    // Ignore destination folder in the original folder in case we are copying a folder to a child
                    // folder, to prevent infinite loops and recursion.
                    if (!subFolder.Attributes.HasFlag(FileAttributes.Hidden) &&
                        !string.Equals(subFolder.FullName, destinationFolderPath,
                            StringComparison.OrdinalIgnoreCase))
                    {
                        var destinationSubFolderName = Path.Combine(destinationFolder, subFolder.Name);
                        CopyFolder(subFolder.FullName, destinationSubFolderName, copyFolderOptions);
                    }
                }
            }

            var files = folder.GetFiles();
            foreach (var file in files)
            {
                // Ignore hidden files.
                if (!file.Attributes.HasFlag(FileAttributes.Hidden))
                {
                    // Copy the file.
                    var destinationFileName = Path.Combine(destinationFolder, file.Name);
                    // Each file goes through CopyFile, so OverwriteFiles decides per file whether
                    // an existing destination file is replaced or the copy is refused.
                    CopyFile(file.FullName, destinationFileName,
                        copyFolderOptions.HasFlag(CopyFolderOptions.OverwriteFiles));
                }
            }
        }

        /// <summary>
        /// <para>Compresses the specified disk folder, including all of its sub-folders if specified.</para>
        /// </summary>
        /// <param name="sourceFolder">The source folder containing the files and sub-folders to compress.</param>
        /// <param name="destinationFileName">The full path to name of the ZIP file to create.</param>
        /// <param name="compressOptions">The options to use when compressing the ZIP file on the specified disk folder.</param>
        public static void Compress(string sourceFolder, string destinationFileName,
            CompressOptions compressOptions =
                CompressOptions.None)
        {
            Requires.DirectoryExists(sourceFolder, "sourceFolder");
            Requires.Argument(Path.IsPathRooted(sourceFolder), "sourceFolder",
                "An invalid path '" + sourceFolder + "' was used for an archive operation");
            Requires.NotNullOrEmpty(destinationFileName, "destinationFileName");
            Requires.Argument(Path.IsPathRooted(destinationFileName), "destinationFileName",
                "An invalid path '" + destinationFileName + "' was used for an archive operation");
            Requires.Argument(
                compressOptions.HasFlag(CompressOptions.OverwriteArchive) || !File.Exists(destinationFileName),
                "destinationFileName", "The destination file '" + destinationFileName + "' already exists");

            if (compressOptions.HasFlag(CompressOptions.OverwriteArchive))
            {
                DeleteFile(destinationFileName);
            }

            // This is resolved once to a full path so it can be compared with FileInfo.FullName
            // during the walk.
            var destinationArchiveFileName = Path.GetFullPath(destinationFileName);
            var rootFolder = new DirectoryInfo(sourceFolder);
            var rootFolderPathLength = rootFolder.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Length;
            // For the source "C:\data\docs" (12 characters, name "docs" of 4),
            // IncludeSourceDirectoryAsRootName gives the index 12 - 4 = 8, and
            // "C:\data\docs\a.txt" becomes the entry "docs/a.txt". Otherwise the index is 12 + 1 =
            // 13, which also skips the separator, and the entry is "a.txt".
            var relativePathStartIndex = compressOptions.HasFlag(CompressOptions.IncludeSourceDirectoryAsRootName)
                ? (rootFolderPathLength - rootFolder.Name.Length)
                : (rootFolderPathLength + 1);

            // Folders are walked breadth-first with a queue rather than by recursion, so a deep
            // tree does not grow the call stack.
            var folders = new Queue<DirectoryInfo>();
            folders.Enqueue(rootFolder);
            CreateFolder(Path.GetDirectoryName(destinationFileName));
            // CreateNew fails if the archive already exists, which is why an overwrite deletes it
            // first. FileShare.None keeps other processes from opening the archive while it is
            // being written.
            using (var outputStream = new FileStream(destinationFileName, FileMode.CreateNew, FileAccess.ReadWrite,
                FileShare.None))
            using (var archive = new ZipArchive(outputStream, ZipArchiveMode.Create))
            {
                while (folders.Count > 0)
                {
                    var folder = folders.Dequeue();

                    var files = folder.GetFiles();
                    foreach (var file in files)
                    {
                        // Ignore hidden and system files, and prevent the destination archive from being included in
                        // the results.
                        if (!file.Attributes.HasFlag(FileAttributes.Hidden) &&
                            !file.Attributes.HasFlag(FileAttributes.System) &&
                            !string.Equals(file.FullName, destinationArchiveFileName,
                                StringComparison.OrdinalIgnoreCase))
                        {
                            var sourceFilePath = file.FullName;
                            // Zip entry names use forward slashes whatever the platform separator
                            // is.
                            var archiveEntryName =
                                sourceFilePath.Substring(relativePathStartIndex).Replace(Path.DirectorySeparatorChar,
                                    '/');
                            archive.CreateEntryFromFile(sourceFilePath, archiveEntryName,
                                compressOptions.HasFlag(CompressOptions.NoCompression)
                                    ? CompressionLevel.NoCompression
                                    : CompressionLevel.Optimal);
                        }
                    }

                    if (!compressOptions.HasFlag(CompressOptions.DoNotRecurseSubDirectories))
                    {
                        // Enqueue all subfolder for later archive entry creation. No need to ignore the directory containing
                        // the archive being created because we have already created it, so it already exists on the disk.
                        foreach (var subFolder in folder.GetDirectories())
                        {
                            if (!subFolder.Attributes.HasFlag(FileAttributes.Hidden))
                            {
                                folders.Enqueue(subFolder);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// <para>Decompresses the specified disk archive into the specified disk folder.</para>
        /// </summary>
        /// <param name="sourceFileName">The source zip archive disk file name containing the files and sub-folders to decompress.</param>
        /// <param name="destinationFolder">The destination folder in which to decompress the source archive.</param>
        /// <param name="decompressOptions">The options to use when decompressing the ZIP file on the specified disk folder.</param>
        public static void Decompress(string sourceFileName, string destinationFolder,
            DecompressOptions decompressOptions = DecompressOptions.None)
        {
            Requires.FileExists(sourceFileName, "sourceFileName");
            Requires.Argument(Path.IsPathRooted(sourceFileName), "sourceFileName",
                "An invalid path '" + sourceFileName + "' was used for an archive decompress operation");
            Requires.NotNullOrEmpty(destinationFolder, "destinationFolder");
            Requires.Argument(Path.IsPathRooted(destinationFolder), "destinationFolder",
                "An invalid path '" + destinationFolder + "' was used for an archive decompress operation");

            var destinationDirectory = new DirectoryInfo(destinationFolder);
            var destinationFolderPath = destinationDirectory.FullName;
            CreateFolder(destinationFolderPath);

            // The prefix ends with exactly one separator, so a sibling path such as
            // "C:\out2\a.txt" does not pass the StartsWith check for the destination "C:\out".
            // Both "C:\out\" and "C:\out" give the prefix "C:\out\".
            var destinationFolderPrefix = destinationFolderPath.TrimEnd(Path.DirectorySeparatorChar) +
                                          Path.DirectorySeparatorChar;

            using (var inputStream = new FileStream(sourceFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var archive = new ZipArchive(inputStream, ZipArchiveMode.Read))
            {
                CreateFolder(destinationFolder);
                foreach (var entry in archive.Entries)
                {
                    using (var entryStream = entry.Open())
                    {
                        // GetFullPath resolves ".." segments before the prefix check. An entry
                        // such as "../x.txt" extracted into "C:\out" resolves to "C:\x.txt" and is
                        // rejected.
                        var filePath = Path.GetFullPath(Path.Combine(destinationFolderPath, entry.FullName));
                        // The check throws before any byte of the offending entry is written.
                        // Entries extracted earlier in the loop stay on disk.
                        if (!filePath.StartsWith(destinationFolderPrefix, StringComparison.OrdinalIgnoreCase))
                        {
                            throw new IOException("The archive entry '" + entry.FullName +
                                                  "' points outside of the destination folder");
                        }

                        if (string.IsNullOrEmpty(entry.Name))
                        {
                            CreateFolder(filePath);
                            continue;
                        }

                        // An entry can name nested folders that were never listed as separate
                        // entries, so each file's folder is created on demand.
                        CreateFolderFromFileName(filePath);
                        // Without OverwriteFiles, FileMode.CreateNew makes an existing file throw
                        // an IOException. With it, FileMode.Create truncates and replaces the
                        // file.
                        using (var fileStream = new FileStream(filePath,
                            decompressOptions.HasFlag(DecompressOptions.OverwriteFiles) ? FileMode.Create : FileMode.CreateNew,
                            FileAccess.Write, FileShare.None))
                        {
                            entryStream.CopyTo(fileStream);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// <para>Synchronously searches for files using the specified search options.</para>
        /// </summary>
        /// <param name="searchOptions">The file search options to use when searching for files.</param>
        /// <returns>Returns the file paths for the files found by this operation.</returns>
        public static IEnumerable<string> GetFiles(IFileSearchOptions searchOptions)
        {
            // GetAwaiter().GetResult() blocks the calling thread and rethrows the exception as is,
            // rather than wrapped in an AggregateException.
            return GetFilesAsync(searchOptions)
                .GetAwaiter()
                .GetResult();
        }

        /// <summary>
        /// <para>Asynchronously searches for files using the specified search options.</para>
        /// </summary>
        /// <param name="searchOptions">The file search options to use when searching for files.</param>
        /// <returns>
        /// <para>Returns a task that returns the file paths for the files found by this operation.</para>
        /// <para>The task result will be <c>null</c> if the expected terminating predicate is not fulfilled.</para>
        /// </returns>
        public static async Task<IEnumerable<string>> GetFilesAsync(IFileSearchOptions searchOptions)
        {
            Requires.NotNull(searchOptions, "searchOptions");

            // Passing false makes the search first move itself onto the thread pool.
            return await GetFilesAsync(searchOptions, false);
        }

        /// <summary>
        /// <para>Returns a value indicating whether the file on the specified path on the disk is accessible depending
        /// on whether an exclusive or shared read access is needed based on the requirement of your business logic or
        /// dependency system.</para>
        /// </summary>
        /// <param name="filePath">The path to the file on the disk to test if it is accessible.</param>
        /// <param name="exclusiveAccessRequired">
        /// <para>Specifies whether to apply for exclusive or shared read access to the file to determine if it is
        /// accessible.</para>
        /// <para>Specify this to <c>true</c> if your business logic and/or dependency system (such as a file consumer) is
        /// going to consume the file exclusively, otherwise specify this to <c>false</c> if you wish to allow other
        /// processes to continue accessing for reading while your business logic is consuming the file.</para>
        /// </param>
        /// <returns>
        /// <para>Returns <c>true</c> if the specified file is accessible, otherwise <c>false</c>.</para>
        /// <para>If the file does not exist on the disk, this method always returns <c>true</c>.</para>
        /// </returns>
        public static bool IsFileAccessible(string filePath, bool exclusiveAccessRequired = true)
        {
            if (!File.Exists(filePath))
            {
                // A missing file is reported as accessible, so true does not mean the file exists.
                return true;
            }

            try
            {
                // Exclusive mode asks for read-write access with no sharing, so any other open
                // handle makes it fail. Shared mode asks for read access with read sharing, so it
                // fails only if another handle has write access or denies reading.
                using (var stream = new FileStream(filePath, FileMode.Open,
                    exclusiveAccessRequired ? FileAccess.ReadWrite : FileAccess.Read,
                    exclusiveAccessRequired ? FileShare.None : FileShare.Read))
                {
                    GC.KeepAlive(stream);
                    return true;
                }
            }
            catch (FileNotFoundException)
            {
                // The file was removed after the Exists check and is treated like a missing file.
                return true;
            }
            catch (Exception)
            {
                // Any other failure, including a bad path or a missing permission, reports false.
                // The answer can be stale as soon as the stream is closed.
                return false;
            }
        }

        /// <summary>
        /// <para>Deletes the specified file on the disk, if it exists.</para>
        /// </summary>
        /// <param name="filePath">The path to the file on the disk.</param>
        public static void DeleteFile(string filePath)
        {
            // Ignore the request if the source or destination arguments are empty, or the source folder does not exist.
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return;
            }

            // The file can disappear between the Exists check and the delete. The not-found
            // exceptions from that are swallowed, while access and sharing errors propagate.
            try
            {
                var fileInfo = new FileInfo(filePath);
                // FileInfo.Delete throws UnauthorizedAccessException on a read-only file, so the
                // flag is cleared first.
                fileInfo.Attributes &= ~FileAttributes.ReadOnly;
                fileInfo.Delete();
            }
            catch (FileNotFoundException)
            {
                // We ignore file not found and directory not found exceptions because it means we already successfully
                // deleted the file or directory!
            }
            catch (DirectoryNotFoundException)
            {
                // We ignore file not found and directory not found exceptions because it means we already successfully
                // deleted the file or directory!
            }
        }

        /// <summary>
        /// <para>Sets the read only flag for the specified file on the disk path, if it exists.</para>
        /// </summary>
        /// <param name="filePath">The path to the file on the disk.</param>
        /// <param name="readOnly">Specifies whether the file should be readonly or not.</param>
        public static void SetReadOnly(string filePath, bool readOnly)
        {
            try
            {
                // A missing file is ignored through the catches below. A null path throws from the
                // FileInfo constructor.
                var fileInfo = new FileInfo(filePath);
                if (readOnly)
                {
                    fileInfo.Attributes |= FileAttributes.ReadOnly;
                }
                else
                {
                    fileInfo.Attributes &= ~FileAttributes.ReadOnly;
                }
            }
            catch (FileNotFoundException)
            {
                // We ignore file not found and directory not found exceptions because it means we already successfully
                // deleted the file or directory!
            }
            catch (DirectoryNotFoundException)
            {
                // We ignore file not found and directory not found exceptions because it means we already successfully
                // deleted the file or directory!
            }
        }

        /// <summary>
        /// <para>Attempts to combine a configuration directory for this <paramref name="baseDirectory"/>.</para>
        /// </summary>
        /// <param name="baseDirectory">The absolute base directory to use as the base for the resulting absolute directory.</param>
        /// <param name="configurationRelativeOrAbsoluteDirectory">
        /// <para>The configured relative or absolute folder path relative to the containing application executable.</para>
        /// <para>If it is absolute, then the path is returned as specified without any further combinations or checks,
        /// otherwise it is assumed to be a path relative to the specified <paramref name="baseDirectory"/> argument.</para>
        /// </param>
        /// <param name="defaultConfigurationRelativeOrAbsoluteDirectory">
        /// The default value to use for the <paramref name="configurationRelativeOrAbsoluteDirectory"/> if it
        /// is <c>null</c> or empty and should not be automatically combined with any allowed base folder.
        /// </param>
        /// <returns>
        /// <para>Returns a path to a combined absolute configuration directory path with the executable containing
        /// folder if the specified path value is relative and it is not empty or <c>null</c>.</para>
        /// <para>Returns <paramref name="configurationRelativeOrAbsoluteDirectory"/> verbatim if
        /// <paramref name="configurationRelativeOrAbsoluteDirectory"/> is an absolute and rooted path and is not <c>null</c> nor empty.</para>
        /// <para>Returns <paramref name="defaultConfigurationRelativeOrAbsoluteDirectory"/> if
        /// <paramref name="configurationRelativeOrAbsoluteDirectory"/> is <c>null</c> or empty.</para>
        /// </returns>
        public static string CombineConfigurationDirectory(string baseDirectory,
            string configurationRelativeOrAbsoluteDirectory,
            string defaultConfigurationRelativeOrAbsoluteDirectory = null)
        {
            Requires.NotNullOrEmpty(baseDirectory, "baseDirectory");

            if (string.IsNullOrEmpty(configurationRelativeOrAbsoluteDirectory))
            {
                // The default goes through the same rules, so a relative default is also combined
                // with baseDirectory. With no default, the result is null.
                return !string.IsNullOrEmpty(defaultConfigurationRelativeOrAbsoluteDirectory)
                    ? CombineConfigurationDirectory(baseDirectory, defaultConfigurationRelativeOrAbsoluteDirectory)
                        ?.TrimEnd(Path.DirectorySeparatorChar)
                    : null;   
            }
            else if (Path.IsPathRooted(configurationRelativeOrAbsoluteDirectory))
            {
                // For example, "D:\data\" is rooted and is returned as "D:\data", with
                // baseDirectory ignored.
                return configurationRelativeOrAbsoluteDirectory?.TrimEnd(Path.DirectorySeparatorChar);
            }
            else
            {
                // For example, the base "C:\app" with "logs\" gives "C:\app\logs". Only the
                // platform separator is trimmed from the end.
                return Path.Combine(baseDirectory, configurationRelativeOrAbsoluteDirectory)
                    ?.TrimEnd(Path.DirectorySeparatorChar);
            }
        }

        /// <summary>
        /// <para>Determines whether the specified file matches the set of extension filters specified.</para>
        /// <para>Only the extensions of the files are taken into consideration when doing the above check.</para>
        /// </summary>
        /// <param name="filePath">The path to the file on the disk to check against the specified mask.</param>
        /// <param name="fileExtensions">The set of allowed file extensions for the filter.</param>
        /// <returns>True if the specified file path matches the specified set of extension filters.</returns>
        public static bool MatchesExtensionFilters(string filePath, string[] fileExtensions)
        {
            Requires.NotNull(fileExtensions, "fileExtensions");
            
            // Case and surrounding dots and spaces are ignored on both sides, so "report.PDF"
            // matches ".pdf", "pdf" and " PDF". A file without an extension yields "", which
            // matches only an entry that trims to empty, such as ".".
            var currentFileExtension = Path.GetExtension(filePath)?.ToUpperInvariant()?.Trim('.', ' ');
            // A null entry in fileExtensions throws a NullReferenceException. An empty array never
            // matches.
            return fileExtensions
                .Any(fileExtension => fileExtension.ToUpperInvariant().Trim('.', ' ') == currentFileExtension);
        }

        /// <summary>
        /// <para>
        /// Deletes the specified file paths from files the specified folder determines are the oldest by examining
        /// the <see cref="FileSystemInfo.CreationTime"/> and <see cref="FileSystemInfo.LastWriteTime"/> properties,
        /// and takes the more recent dates to sort files that exceed the specified quota.
        /// The deletion process stops as early as possible after the clean up drops under the specified quota.
        /// </para>
        /// </summary>
        /// <param name="path">The path to the parent folder to cleanup to meet the quota.</param>
        /// <param name="quota">
        /// The maximum number of bytes that the specified directory can take.
        /// When the quota is exceeded, files are deleted until either the oldest files are removed or the tracked
        /// content is under the specified quota.
        /// </param>
        /// <param name="log">An instance of <see cref="ILogger"/> to use to log any information.</param>
        /// <returns>A readonly collection of files that were deleted to free quota for the specified <paramref name="path"/>.</returns>
        public static IReadOnlyCollection<string> EnsureFolderBelowQuota(string path, long quota, ILogger log = null)
        {
            // Every file counts toward the quota and may be deleted.
            return EnsureFolderBelowQuota(path, quota, file => true, log);
        }

        /// <summary>
        /// <para>
        /// Deletes the specified file paths from files the specified folder determines are the oldest by examining
        /// the <see cref="FileSystemInfo.CreationTime"/> and <see cref="FileSystemInfo.LastWriteTime"/> properties,
        /// and takes the more recent dates to sort files that exceed the specified quota.
        /// The deletion process stops as early as possible after the clean up drops under the specified quota.
        /// </para>
        /// </summary>
        /// <param name="path">The path to the parent folder to cleanup to meet the quota.</param>
        /// <param name="quota">
        /// The maximum number of bytes that the specified directory can take.
        /// When the quota is exceeded, files are deleted until either the oldest files are removed or the tracked
        /// content is under the specified quota.
        /// </param>
        /// <param name="filePathValidator">
        /// <para>
        /// An execution contract that verifies whether a specific file path should be taken into account when evaluating
        /// the percentage of used disk space by the specified <paramref name="path"/>.
        /// </para>
        /// <para>
        /// The input parameter is the current file path being evaluated.
        /// The result of the function contains a value indicating whether the file should be included for evaluating the percentage of used disk space.
        /// </para>
        /// </param>
        /// <param name="log">An instance of <see cref="ILogger"/> to use to log any information.</param>
        /// <returns>A readonly collection of files that were deleted to free quota for the specified <paramref name="path"/>.</returns>
        public static IReadOnlyCollection<string> EnsureFolderBelowQuota(string path, long quota, Func<string, bool> filePathValidator, ILogger log = null)
        {
            log?.LogInformation($"Cleaning up the folder '{path}' to get it below the size of {quota} bytes...");

            if (!Directory.Exists(path))
            {
                log?.LogInformation(
                    $"Cleaning up the folder '{path}' below the size of {quota} bytes was cancelled. The folder does not exist.");
                // A missing folder is not an error. Nothing is deleted and an empty collection is
                // returned.
                return Array.Empty<string>();
            }

            // Get all files on the destination folder
            string[] filePaths;
            try
            {
                // The listing includes all subfolders. If listing fails, the list is empty and
                // nothing is deleted.
                filePaths = Directory.GetFiles(path, "*", SearchOption.AllDirectories);
            }
            catch (Exception ex)
            {
                log?.LogError(ex, $"Cleaning up the folder '{path}' below the size of {quota} bytes failed.");
                filePaths = Array.Empty<string>();
            }

            var fileInfos = filePaths
                .Select(filePath =>
                {
                    // The value -1 marks a file that the validator rejected or whose information
                    // could not be read. The Where below drops such files, so they neither count
                    // toward the total nor get deleted.
                    long length = -1;
                    var lastActivityTime = DateTime.MaxValue;

                    var isFilePathValid = false;
                    try
                    {
                        // Files that vanished while being evaluated are skipped silently. Other
                        // validator exceptions are logged, and the file is left out.
                        isFilePathValid = filePathValidator(filePath);
                    }
                    catch (FileNotFoundException)
                    {
                    }
                    catch (DirectoryNotFoundException)
                    {
                    }
                    catch (Exception ex)
                    {
                        log?.LogError(ex, $"File path validator failed for file '{filePath}'. The file will be ignored when attempting to clean up the folder '{path}'.");
                    }

                    if (isFilePathValid)
                    {
                        try
                        {
                            var fileInfo = new FileInfo(filePath);
                            length = fileInfo.Length;
                            // The newest of the write, creation and access times is used, so a
                            // file read recently counts as recent even if it was written long ago.
                            lastActivityTime = fileInfo.LastWriteTime > fileInfo.CreationTime ? fileInfo.LastWriteTime : fileInfo.CreationTime;
                            lastActivityTime = lastActivityTime > fileInfo.LastAccessTime ? lastActivityTime : fileInfo.LastAccessTime;
                        }
                        catch (FileNotFoundException)
                        {
                        }
                        catch (DirectoryNotFoundException)
                        {
                        }
                        catch (Exception ex)
                        {
                            log?.LogWarning(ex, $"Unable to extract file information for file '{filePath}'. The file will be ignored when attempting to clean up the folder '{path}'.");
                        }
                    }

                    return (filePath, length, lastActivityTime);
                })
                .Where(fileInfo => fileInfo.length >= 0);

            // ToArray materializes the lazy query once, so the validator and the FileInfo reads
            // run once per file rather than again for the Sum.
            var orderedFileInfos = fileInfos
                .OrderBy(fileInfo => fileInfo.lastActivityTime)
                .ToArray();

            var totalSizeInBytes = orderedFileInfos
                .Sum(fileInfo => fileInfo.length);

            log?.LogDebug($"Total accessible size of the folder '{path}' is {totalSizeInBytes} bytes and the quota is {quota} bytes.");

            // Remove files by older first until we have reached the quota
            var deletedFilePaths = new List<string>();
            // The oldest files are deleted first while the tracked total stays above the quota, so
            // a total equal to the quota stops the loop. For example, with a quota of 100 and
            // files of 60 (oldest), 50 and 40 bytes, the total is 150. Deleting the 60-byte file
            // leaves 90, and the loop stops.
            for (var i = 0; i < orderedFileInfos.Length && totalSizeInBytes > quota; i++)
            {
                var fileInfo = orderedFileInfos[i];
                bool deleted;
                try
                {
                    DeleteFile(fileInfo.filePath);
                    // The size is subtracted only after DeleteFile returns. A file that
                    // disappeared in the meantime is ignored by DeleteFile and still counts as
                    // freed.
                    totalSizeInBytes -= fileInfo.length;
                    deleted = true;
                }
                catch (Exception ex)
                {
                    // A failed deletion leaves the total unchanged, so the loop moves on to the
                    // next oldest file.
                    log?.LogWarning(ex, $"Unable to delete file '{fileInfo.filePath}'. The file will be ignored when attempting to clean up the folder '{path}'.");
                    deleted = false;
                }

                if (deleted)
                {
                    deletedFilePaths.Add(fileInfo.filePath);
                }
            }

            return deletedFilePaths;
        }

        #endregion

        #region Methods

        /// <summary>
        /// <para>This is an internal implementation of the sanitize method to garanteee a base file or extension
        /// sanitization algorithm, specifying whether or not to use permissive rules.</para>
        /// <para>The difference between a strict file name sanitization and a permissive sanitization is that the first
        /// only uses the standard set of illegal file characters as defined by the framework, while the second uses
        /// all invalid path and file characters to guarantee all manually created or detected illegal file characters
        /// are replaced.</para>
        /// </summary>
        /// <param name="fileName">
        /// The file name to sanitize, with or without the extension.
        /// </param>
        /// <param name="emptyFileNameReplacement">
        /// The replacement for the file name part of <paramref name="fileName"/> if it is <c>null</c> or empty.
        /// </param>
        /// <param name="emptyFileExtensionReplacement">
        /// The replacement for the extension part of <paramref name="fileName"/> if it is <c>null</c> or empty.
        /// </param>
        /// <param name="usePermissiveRules">
        /// <para>Specifies whether or not to use permissive rules, replacing <b>more</b> characters with sanitized
        /// file and/or folder names to increase the likelyhood of avoiding an exception, with the user accepting a
        /// performance hit when performing this replacement.</para>
        /// <para>Specify this value as <c>false</c> to disable permissive rules and to use strict rules by
        /// replacing characters unanimously rendered illegal or hazardous, therefore limiting the replaced
        /// set with sanitized file and/or folder names accepting a higher but unknown probability of exceptions
        /// in favor of a faster executed algorithm.</para>
        /// </param>
        /// <returns>
        /// <para>Returns a sanitized file name and/or extension path with all invalid characters replaced.</para>
        /// </returns>
        private static string InternalSanitizeFileName(string fileName, string emptyFileNameReplacement,
            string emptyFileExtensionReplacement, bool usePermissiveRules)
        {
            if (fileName == null)
            {
                fileName = String.Empty;
            }

            // The name is split at the last dot. "archive.tar.gz" gives the name "archive.tar",
            // sanitized to "archive_tar", and the extension "gz". A name without a dot gets the
            // extension replacement, so "readme" becomes "readme.dat", and ".gitignore" becomes
            // "file.gitignore".
            var lastDotCharacterIndexOf = fileName.LastIndexOf('.');
            var fileNameWithoutExtension = lastDotCharacterIndexOf < 0 ? fileName : fileName.Substring(0, lastDotCharacterIndexOf);
            var fileExtensionWithoutDot = lastDotCharacterIndexOf < 0 ? string.Empty : fileName.Substring(lastDotCharacterIndexOf + 1);

            fileNameWithoutExtension = InternalSanitizeFileNamePart(fileNameWithoutExtension, emptyFileNameReplacement,
                usePermissiveRules);
            fileExtensionWithoutDot = InternalSanitizeFileNamePart(fileExtensionWithoutDot,
                emptyFileExtensionReplacement, usePermissiveRules);

            // Both parts have had every '.' replaced, so the result holds exactly one dot. The
            // extension keeps its case here, unlike in SanitizeFileExtension.
            return fileNameWithoutExtension + "." + fileExtensionWithoutDot;
        }

        /// <summary>
        /// <para>This method sanitizes a file name part after removing the last separated extension for that file.</para>
        /// <para>This means this method will check if the specified <paramref name="fileNameOrExtensionPart"/> is
        /// empty and will replace it with the specified <paramref name="replacementIfEmpty"/> using the internal syntax
        /// to sanitize the name.</para>
        /// <para>It will also trim the string, take care not to use this method when trimming the dots is bad for the
        /// sanitization.</para>
        /// </summary>
        /// <param name="fileNameOrExtensionPart">The filename part to sanitize, either the actual file name or the extension.</param>
        /// <param name="replacementIfEmpty">The replacement for replacing the specified <paramref name="fileNameOrExtensionPart"/> if it is empty.</param>
        /// <param name="usePermissiveRules">
        /// <para>Specifies whether or not to use permissive rules, replacing <b>more</b> characters with sanitized
        /// file and/or folder names to increase the likelyhood of avoiding an exception, with the user accepting a
        /// performance hit when performing this replacement.</para>
        /// <para>Specify this value as <c>false</c> to disable permissive rules and to use strict rules by
        /// replacing characters unanimously rendered illegal or hazardous, therefore limiting the replaced
        /// set with sanitized file and/or folder names accepting a higher but unknown probability of exceptions
        /// in favor of a faster executed algorithm.</para>
        /// </param>
        /// <returns>
        /// <para>Returns a sanitized file name and/or extension path with all invalid characters replaced.</para>
        /// </returns>
        private static string InternalSanitizeFileNamePart(string fileNameOrExtensionPart, string replacementIfEmpty,
            bool usePermissiveRules)
        {
            // Only null or empty input takes the replacement. A part made only of spaces is kept
            // and then trimmed to an empty string below.
            if (String.IsNullOrEmpty(fileNameOrExtensionPart))
            {
                fileNameOrExtensionPart = replacementIfEmpty;
            }

            // Strict rules keep only ASCII letters, digits, space and ( ) [ ] _ - $ ~ ' ` & @ #.
            // Permissive rules replace only the characters the platform reports as invalid in file
            // names or paths, plus '%' and '.'. Either way, each run of replaced characters
            // becomes a single "_": strict rules turn "my file.v2%" into "my file_v2_", and
            // permissive rules keep non-ASCII letters that strict rules replace.
            return (usePermissiveRules ? _fileNamePermissiveSanitizeRegex : _fileNameStrictSanitizeRegex).Replace(fileNameOrExtensionPart,
                    _fileNameSanitizeReplacement)
                .Trim();
        }

        /// <summary>
        /// <para>Asynchronously enumerates the specified folder based on the specified search options.</para>
        /// </summary>
        /// <param name="searchOptions">A set of search options to use when enumerating the specified folder.</param>
        /// <param name="hasEscapedCurrentSynchronizationContext">
        /// <para>A value indicating whether the current synchronization context and top-level call has been evalauted to not have
        /// a need to leave the default execution context of the thread and is running asychronously on a thread pool
        /// task.</para>
        /// </param>
        /// <returns>
        /// Returns a collection of file paths to files in the specified folder based on the option's search criteria.
        /// </returns>
        /// <exception cref="OperationCanceledException">
        /// Occurs when the search was requested to be cancelled.
        /// </exception>
        private static async Task<IEnumerable<string>> GetFilesAsync(
            IFileSearchOptions searchOptions, bool hasEscapedCurrentSynchronizationContext)
        {
            // Leave the current synchronization context by running this method again on a thread pool task
            if (!hasEscapedCurrentSynchronizationContext)
            {
                // The search body runs on a thread-pool task and continues with
                // ConfigureAwait(false), so none of its awaits resume on the caller's
                // synchronization context. This lets the blocking GetFiles wrapper wait for the
                // result without waiting on a continuation that needs the blocked context.
                return await Task.Run(async () => await GetFilesAsync(searchOptions, true))
                    .ConfigureAwait(false);
            }
            
            var discoveredFilteredFiles = new Dictionary<FileSearchFileIdentifier, FileSearchFileIdentifier>();
            // Each callback task is stored as both key and value. The keys feed Task.WhenAny so
            // that a finishing callback wakes the loop, and the values keep the typed result that
            // ResolveDiscoveredFiles reads.
            var activeNotificationTasks = new Dictionary<Task, Task<FileSearchNotificationResult>>();

            try
            {
                using (var folderMonitor = new FolderMonitor(searchOptions.Folder, searchOptions.IsRecursive,
                    searchOptions.AccessibleOnly,
                    searchOptions.Logger))
                using (var cancellationTokenTaskRegistration = searchOptions.CancellationToken.ToTask())
                {
                    Task<FileSearchFileIdentifier[]> folderMonitorChangesDetectedTask = null;
                    var newFolderMonitorChangesDetectedTaskRequired = true;
                    var folderMonitorSubscriber = new object();
                    // Each pass waits until the monitor reports changes, a callback finishes or
                    // the token is cancelled. Cancellation then surfaces through
                    // ThrowIfCancellationRequested at the top of the next pass.
                    while (true)
                    {
                        FileSearchFileIdentifier[] folderMonitorLastDiscoveredFilteredFiles =
                            Array.Empty<FileSearchFileIdentifier>();

                        // Check importance aborting after every file resolution
                        searchOptions.CancellationToken.ThrowIfCancellationRequested();

                        // Refresh task after awaited task returns or task has never been run
                        if (newFolderMonitorChangesDetectedTaskRequired)
                        {
                            // A new wait on the monitor is started only after the previous one
                            // completed. A pending wait is reused across passes that were woken by
                            // callbacks or cancellation.
                            folderMonitorChangesDetectedTask = folderMonitor.ChangesDetectedEventSink.WaitAsync(
                                folderMonitorSubscriber, searchOptions.CancellationToken);
                            newFolderMonitorChangesDetectedTaskRequired = false;
                        }

                        // Wait for completions from any async event within our method if the user has asked to
                        // continuously monitor file changes.
                        await Task.WhenAny(activeNotificationTasks.Keys.Concat(new[]
                        {
                            folderMonitorChangesDetectedTask,
                            cancellationTokenTaskRegistration.Task
                        })).ConfigureAwait(false);

                        // Only when our task for folder monitoring detected changes is ready, return the results into
                        // our synchronous stack to run synchronously
                        if (
                            folderMonitorChangesDetectedTask.IsCompleted)
                        {
                            // Convert results to our synchornous stack, detecting any replaced or renamed files
                            folderMonitorLastDiscoveredFilteredFiles = ApplyFilter(
                                    await folderMonitorChangesDetectedTask, searchOptions)
                                .ToArray();

                            newFolderMonitorChangesDetectedTaskRequired = true;
                        }

                        // Clean up a file task if it has already resolved the notification
                        await ResolveDiscoveredFiles(discoveredFilteredFiles, activeNotificationTasks, true);

                        // Detect files that were not already discovered, notify
                        foreach (var fileId in folderMonitorLastDiscoveredFilteredFiles)
                        {
                            // A file already present in the previous pass's results is not
                            // notified again. A file that ResolveDiscoveredFiles removed because
                            // its callback asked to retry counts as new here, and its callback
                            // runs again.
                            if (!discoveredFilteredFiles.ContainsKey(fileId))
                            {
                                // Notify callback client of discovered file
                                // If the user has specified that the callback is thread safe, run recursive callbacks
                                // multithreaded with our search process, because it is thread safe, otherwise await synchronously
                                // per item discovered
                                var searchCallbackTask = ExecuteSearchCallback(fileId, searchOptions);
                                // The task is registered before it may be awaited below, so the
                                // finally block also waits for it.
                                activeNotificationTasks.Add(searchCallbackTask, searchCallbackTask);
                                // Without CallbackIsMultithreaded, the loop waits for each
                                // callback in turn, so callbacks never overlap each other or the
                                // next filtering pass.
                                if (!searchOptions.CallbackIsMultithreaded)
                                {
                                    await searchCallbackTask;
                                }
                            }
                        }

                        // Update the dictionary of results to get the final result resulting from this active operation
                        if (newFolderMonitorChangesDetectedTaskRequired)
                        {
                            discoveredFilteredFiles =
                                folderMonitorLastDiscoveredFilteredFiles.ToDictionary(fileId => fileId,
                                    fileId => fileId);
                        }

                        // Terminate the search operation if we are not monitoring for future file changes indefinitely
                        // and either no number of files to wait for was specified, or the number of files discovered is
                        // greater than or equal to the number of files to wait for.
                        if (!searchOptions.IsContinuouslyMonitoring)
                        {
                            // Without WaitForFilesCount, the search ends after a single pass. With
                            // it, the loop repeats until the files of the latest pass reach the
                            // count. For example, a count of 3 ends on the first pass whose
                            // filtered set holds 3 or more files.
                            if (!searchOptions.WaitForFilesCount.HasValue)
                            {
                                break;
                            }
                            else if (discoveredFilteredFiles.Count >= searchOptions.WaitForFilesCount.Value)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Do not log cancellation exceptions in the logger!
                throw;
            }
            catch (Exception ex)
            {
                searchOptions.Logger?.LogError(ex, "The file search utility for " + searchOptions.Folder + " failed");
                throw;
            }
            finally
            {
                // This runs on success, failure and cancellation, so the method never completes
                // while a callback it started is still running.
                await ResolveDiscoveredFiles(discoveredFilteredFiles, activeNotificationTasks, false);
            }

            // The result is the file set of the last pass, minus the files whose callbacks asked
            // to be retried.
            return discoveredFilteredFiles.Select(fileId => fileId.Key.FilePath);
        }

        /// <summary>
        /// This is an iterator, so the cancellation check and the filters run only when the result
        /// is enumerated, which the search loop does at once with ToArray. A file must match
        /// FileExtensionFilters when that list is set, and must not match IgnoreFileExtensions when
        /// that list is set. A null list disables its test.
        /// </summary>
        private static IEnumerable<FileSearchFileIdentifier> ApplyFilter(IEnumerable<FileSearchFileIdentifier> fileIds,
            IFileSearchOptions searchOptions)
        {
            // Check importance aborting after every file resolution
            searchOptions.CancellationToken.ThrowIfCancellationRequested();

            foreach (var fileId in fileIds)
            {
                // Apply search filters
                var fileIncluded = (searchOptions.FileExtensionFilters == null || MatchesExtensionFilters(fileId.FilePath,
                                        searchOptions.FileExtensionFilters))
                                    &&
                                    (searchOptions.IgnoreFileExtensions == null ||
                                        !MatchesExtensionFilters(fileId.FilePath,
                                            searchOptions.IgnoreFileExtensions));

                if (fileIncluded)
                {
                    yield return fileId;
                }
            }
        }

        private static async Task<FileSearchNotificationResult> ExecuteSearchCallback(FileSearchFileIdentifier file,
            IFileSearchOptions searchOptions)
        {
            if (searchOptions.CallbackIsMultithreaded)
            {
                // Task.Yield returns control to the search loop before the callback runs, so with
                // multithreaded callbacks the loop can register the task and move on while the
                // callback continues on the thread pool.
                await Task.Yield();
            }

            var callbackResult = await searchOptions.OnFoundFile(file, searchOptions.CancellationToken);

            // Add an extra time delay to retry the file access because this might not be complete after the file monitor
            // getting notified by the operating system's file system
            if (searchOptions.IsContinuouslyMonitoring && callbackResult.ExcludeFromCurrentSnapshotCycleAndRetry)
            {
                // The task stays incomplete for one more second, which delays the file's removal
                // from the results, and so its next notification. Without continuous monitoring no
                // delay is added.
                await Task.Delay(1000);
            }

            return callbackResult;
        }
        
        /// <summary>
        /// <para>Removes files from the specified notification result based on completed notification task.</para>
        /// </summary>
        /// <param name="discoveredFiles">A reference to the active discovered files registry.</param>
        /// <param name="notificationTasks">A reference to the active notifications task registry.</param>
        /// <param name="useOnlyFinishedTasks">Specifies whether to only use fully completed tasks or to wait for all
        /// active tasks to complete.</param>
        private static async Task ResolveDiscoveredFiles(Dictionary<FileSearchFileIdentifier, FileSearchFileIdentifier> discoveredFiles,
            Dictionary<Task, Task<FileSearchNotificationResult>> notificationTasks, bool useOnlyFinishedTasks)
        {
            if (!useOnlyFinishedTasks)
            {
                // The final cleanup waits for every outstanding callback. A faulted callback makes
                // this await throw.
                await Task.WhenAll(notificationTasks.Keys);
            }

            // Clean up a file task if it has already resolved the notification
            foreach (var notificationTask in notificationTasks.Values.ToArray())
            {
                if (notificationTask.IsCompleted)
                {
                    // Only completed tasks reach this await, so it does not block. A faulted task
                    // rethrows its exception here.
                    var notificationResult = await notificationTask;
                    if (notificationResult.ExcludeFromCurrentSnapshotCycleAndRetry)
                    {
                        // Removing the file from the discovered set makes the next pass treat it
                        // as newly found.
                        discoveredFiles.Remove(notificationResult.FileId);
                    }

                    notificationTasks.Remove(notificationTask);
                }
            }
        }
        
        #endregion
    }
}
