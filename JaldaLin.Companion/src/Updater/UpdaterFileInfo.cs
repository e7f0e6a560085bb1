/*
 * Describes files by name, full and relative path, length and SHA-512 hash, and compares sets of
 * such descriptions. UpdaterFileInfoBaseContainer gets its file list from a subclass's GatherFiles
 * on the first GetAllFiles call and then keeps it. The folder container scans a directory, hashes
 * the files in parallel, and orders them by folder depth and then relative path; the generic
 * container wraps an array or a lazy array supplied by the caller. The extension methods match
 * files by case-insensitive name, equal length and, when a hash is given, equal hash, and lazily
 * exclude or intersect by full path or by relative path plus contents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace JaldaLin.Companion.Updater
{
    using IO;
    using Validations;

    public class UpdaterFileInfo
    {
        public String FullFilePath
        {
            get;
            set;
        }

        public String RelativeFilePath
        {
            get;
            set;
        }

        public String FileName
        {
            get;
            set;
        }

        public Int64 FileLength
        {
            get;
            set;
        }

        public String FileHash
        {
            get;
            set;
        }

        public UpdaterFileInfo()
        {
            // Nothing to do here.
        }
    }

    public abstract class UpdaterFileInfoBaseContainer
    {
        /// <summary>
        /// Lazy uses its default thread-safe mode, so concurrent first calls run GatherFiles once
        /// and every caller receives the same array instance.
        /// </summary>
        private readonly Lazy<UpdaterFileInfo[]> _gatheredFiles;

        protected abstract UpdaterFileInfo[] GatherFiles();

        protected UpdaterFileInfoBaseContainer()
        {
            // GatherFiles is called through the lambda on first use rather than in this
            // constructor, so derived constructors have already set their properties when it runs.
            _gatheredFiles = new Lazy<UpdaterFileInfo[]>(() => GatherFiles());
        }

        public UpdaterFileInfo[] GetAllFiles()
        {
            return _gatheredFiles.Value;
        }
    }

    public static class UpdaterFileInfoExtensions
    {
        public static Boolean IsMatchWith(this UpdaterFileInfo fileInfo, String fileName, Int64 fileLength, String fileHash)
        {
            Requires.NotNull(fileInfo, "fileInfo");
            Requires.NotNullOrEmpty(fileName, "fileName");

            // Names are compared ignoring case and lengths must be equal; a null fileHash skips
            // the hash test. For example, with a null hash a.dll of 100 bytes matches A.DLL of 100
            // bytes, but no hash lets 100 bytes match 101.
            return String.Equals(fileInfo.FileName, fileName, StringComparison.OrdinalIgnoreCase) && fileInfo.FileLength == fileLength && (fileHash == null || String.Equals(fileInfo.FileHash, fileHash, StringComparison.Ordinal));
        }

        public static Boolean IsMatchWith(this UpdaterFileInfo fileInfo, UpdaterFileInfo fileInfoToSearchFor)
        {
            Requires.NotNull(fileInfo, "fileInfo");
            Requires.NotNull(fileInfoToSearchFor, "fileInfoToSearchFor");

            // The searched-for item supplies the hash, so when its FileHash is null the match
            // rests on name and length alone.
            return fileInfo.IsMatchWith(fileInfoToSearchFor.FileName, fileInfoToSearchFor.FileLength, fileInfoToSearchFor.FileHash);
        }

        public static UpdaterFileInfo FindMatch(this UpdaterFileInfo[] fileInfos, String fileName, Int64 fileLength, String fileHash)
        {
            Requires.NotNull(fileInfos, "fileInfos");

            // Returns the first match in array order, or null when none matches or the array is
            // empty.
            return fileInfos.FirstOrDefault(fileInfo => fileInfo.IsMatchWith(fileName, fileLength, fileHash));
        }

        public static UpdaterFileInfo FindMatch(this UpdaterFileInfo[] fileInfos, UpdaterFileInfo fileInfoToSearchFor)
        {
            Requires.NotNull(fileInfos, "fileInfos");
            Requires.NotNull(fileInfoToSearchFor, "fileInfoToSearchFor");

            return fileInfos.FirstOrDefault(fileInfo => fileInfo.IsMatchWith(fileInfoToSearchFor));
        }

        /// <summary>
        /// Yields, lazily, each source item whose FullFilePath matches no excluded path ignoring
        /// case. As an iterator it checks its arguments only when enumeration starts, and each
        /// source item is compared against every excluded item.
        /// </summary>
        public static IEnumerable<UpdaterFileInfo> ExcludeByFullPath(this UpdaterFileInfo[] sourceItems, UpdaterFileInfo[] itemsToExclude)
        {
            Requires.NotNull(sourceItems, "sourceItems");
            Requires.NotNull(itemsToExclude, "itemsToExclude");

            foreach (var sourceItem in sourceItems)
            {
                var hasAnyMatch = itemsToExclude.Any(item => String.Equals(item.FullFilePath, sourceItem.FullFilePath, StringComparison.OrdinalIgnoreCase));

                // NOT ANY Match means we continue the iteration!
                if (!hasAnyMatch)
                {
                    yield return sourceItem;
                }
            }
        }

        public static IEnumerable<UpdaterFileInfo> ExcludeByRelativePathAndContents(this UpdaterFileInfo[] sourceItems, UpdaterFileInfo[] itemsToExclude)
        {
            Requires.NotNull(sourceItems, "sourceItems");
            Requires.NotNull(itemsToExclude, "itemsToExclude");

            foreach (var sourceItem in sourceItems)
            {
                var hasAnyMatch = itemsToExclude.Any(item =>
                {
                    // Both the relative path and the name, length and hash must agree, and the
                    // source item's hash is the one compared. For example, bin\a.dll present in
                    // both lists with different hashes is kept, and so is an identical file that
                    // sits under another folder.
                    return String.Equals(item.RelativeFilePath, sourceItem.RelativeFilePath, StringComparison.OrdinalIgnoreCase) && item.IsMatchWith(sourceItem);
                });

                // NOT ANY Match means we continue the iteration!
                if (!hasAnyMatch)
                {
                    yield return sourceItem;
                }
            }
        }

        /// <summary>
        /// Uses the same test as ExcludeByRelativePathAndContents, so for the same arguments it
        /// yields exactly the items that method drops, in source order.
        /// </summary>
        public static IEnumerable<UpdaterFileInfo> IntersectByRelativePathAndContents(this UpdaterFileInfo[] sourceItems, UpdaterFileInfo[] itemsToIntersectWith)
        {
            Requires.NotNull(sourceItems, "sourceItems");
            Requires.NotNull(itemsToIntersectWith, "itemsToIntersectWith");

            foreach (var sourceItem in sourceItems)
            {
                var hasAnyMatch = itemsToIntersectWith.Any(item =>
                {
                    return String.Equals(item.RelativeFilePath, sourceItem.RelativeFilePath, StringComparison.OrdinalIgnoreCase) && item.IsMatchWith(sourceItem);
                });

                // ANY Match means we continue the iteration!
                if (hasAnyMatch)
                {
                    yield return sourceItem;
                }
            }
        }
    }

    public class UpdaterFileInfoFolderContainer : UpdaterFileInfoBaseContainer
    {
        /// <summary>
        /// Hidden and System files are skipped by default; pass a value without those flags to
        /// include them.
        /// </summary>
        public UpdaterFileInfoFolderContainer(String parentFolderPath, Boolean includeSubdirectories, FileAttributes excludedFileAttributes = FileAttributes.Hidden | FileAttributes.System)
        {
            // GatherFiles checks the directory again, because the folder may be removed between
            // construction and the first GetAllFiles call.
            Requires.DirectoryExists(parentFolderPath, "parentFolderPath");

            ParentFolderPath = parentFolderPath;
            IncludeSubdirectories = includeSubdirectories;
            ExcludedFileAttributes = excludedFileAttributes;
        }

        public String ParentFolderPath
        {
            get;
        }

        public FileAttributes ExcludedFileAttributes
        {
            get;
        }

        public Boolean IncludeSubdirectories
        {
            get;
        }

        protected override UpdaterFileInfo[] GatherFiles()
        {
            // A relative ParentFolderPath is resolved against the current directory at gather
            // time, not at construction.
            var resolvedFolderPath = Path.GetFullPath(ParentFolderPath);
            Requires.DirectoryExists(resolvedFolderPath, "ParentFolderPath");

            var directoryInfo = new DirectoryInfo(resolvedFolderPath);

            // A file is dropped when it has any excluded attribute bit; with the default, a hidden
            // read-only file is dropped while a plain read-only file is kept.
            var fileInfos = directoryInfo.GetFiles("*", IncludeSubdirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly).Where(fileInfo => (fileInfo.Attributes & ExcludedFileAttributes) == 0);

            // AsParallel spreads the hashing across threads; the final order comes from the
            // OrderBy on the sort key, not from the input order.
            var result =
            fileInfos
            .AsParallel()
            .Select(fileInfo =>
            {
                // The folder URI is given a trailing separator so MakeRelativeUri treats it as a
                // directory; the result is then unescaped and its slashes are turned back into the
                // platform separator. For example, folder C:\pkg and file C:\pkg\bin\a b.dll give
                // bin\a b.dll.
                var relativePath = Uri.UnescapeDataString(new Uri(resolvedFolderPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar).MakeRelativeUri(new Uri(fileInfo.FullName)).ToString()).Replace('/', Path.DirectorySeparatorChar);

                // Counting separators gives the folder depth: a.dll is 0 and bin\a.dll is 1.
                var depth = relativePath.Count(nameChar => nameChar == Path.DirectorySeparatorChar || nameChar == Path.AltDirectorySeparatorChar);

                var updaterFileInfo = new UpdaterFileInfo
                {
                    FileName = fileInfo.Name,
                    FullFilePath = fileInfo.FullName,
                    RelativeFilePath = relativePath,
                    FileLength = fileInfo.Length,
                    FileHash = FileSystemUtilities.SHA512(fileInfo.FullName)
                };

                // Padding the depth to nine digits makes string order follow numeric depth, so
                // 000000000_z.txt sorts before 000000001_bin\a.dll and every top-level file comes
                // before any file one folder down.
                return (fileInfo: updaterFileInfo, sortKey: $"{depth:D9}_{relativePath}");
            })
            .OrderBy(fileInfoOrder => fileInfoOrder.sortKey)
            .Select(fileInfoOrder => fileInfoOrder.fileInfo)
            .ToArray();

            return result;
        }
    }

    public class UpdaterFileInfoGenericContainer : UpdaterFileInfoBaseContainer
    {
        private readonly Lazy<UpdaterFileInfo[]> _fileInfos;

        /// <summary>
        /// The array is wrapped in a Lazy that returns it unchanged, so GetAllFiles hands back the
        /// caller's own array; the null and null-element check runs after the chained constructor.
        /// </summary>
        public UpdaterFileInfoGenericContainer(UpdaterFileInfo[] fileInfos)
            : this(new Lazy<UpdaterFileInfo[]>(() => fileInfos))
        {
            Requires.NotNullOrNullElements(fileInfos, "fileInfos");
        }

        /// <summary>
        /// The supplied Lazy is evaluated on the first GetAllFiles call, and the base container's
        /// Lazy then keeps that result.
        /// </summary>
        public UpdaterFileInfoGenericContainer(Lazy<UpdaterFileInfo[]> fileInfos)
        {
            Requires.NotNull(fileInfos, "fileInfos");

            _fileInfos = fileInfos;
        }

        protected override UpdaterFileInfo[] GatherFiles()
        {
            return _fileInfos.Value;
        }
    }
}
