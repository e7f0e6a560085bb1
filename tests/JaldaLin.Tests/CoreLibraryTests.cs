using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using JaldaLin.IO;
using JaldaLin.Multithreading;
using Xunit;

namespace JaldaLin.Tests
{
    public class CoreLibraryTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "jl-core-" + Guid.NewGuid().ToString("N"));

        public CoreLibraryTests()
        {
            Directory.CreateDirectory(Path.Combine(_root, "src", "sub"));
            File.WriteAllText(Path.Combine(_root, "src", "a.txt"), "alpha");
            File.WriteAllText(Path.Combine(_root, "src", "sub", "b.txt"), "beta");
        }

        public void Dispose() => FileSystemUtilities.DeleteFolder(_root);

        private string P(params string[] parts) => Path.Combine(new[] { _root }.Concat(parts).ToArray());

        [Fact]
        public void CompressThenDecompressRestoresTheTreeAndOverwriteIsRequiredForAnExistingArchive()
        {
            FileSystemUtilities.Compress(P("src"), P("out.zip"));
            Assert.Throws<ArgumentException>(() => FileSystemUtilities.Compress(P("src"), P("out.zip")));
            FileSystemUtilities.Compress(P("src"), P("out.zip"), CompressOptions.Overwrite | CompressOptions.Recursive);

            FileSystemUtilities.Decompress(P("out.zip"), P("dst"));
            Assert.Equal("alpha", File.ReadAllText(P("dst", "a.txt")));
            Assert.Equal("beta", File.ReadAllText(P("dst", "sub", "b.txt")));
            Assert.ThrowsAny<IOException>(() => FileSystemUtilities.Decompress(P("out.zip"), P("dst")));
            FileSystemUtilities.Decompress(P("out.zip"), P("dst"), DecompressOptions.Overwrite);
        }

        [Fact]
        public void CopyAndDeleteFolderHonourTheirOptions()
        {
            FileSystemUtilities.CopyFolder(P("src"), P("flat"), CopyFolderOptions.DoNotCopySubDirectories);
            Assert.True(File.Exists(P("flat", "a.txt")));
            Assert.False(Directory.Exists(P("flat", "sub")));

            FileSystemUtilities.CopyFolder(P("src"), P("deep"), CopyFolderOptions.Recursive);
            Assert.Equal("beta", File.ReadAllText(P("deep", "sub", "b.txt")));

            File.SetAttributes(P("deep", "a.txt"), FileAttributes.ReadOnly);
            FileSystemUtilities.DeleteFolder(P("deep"), DeleteOptions.DoNotDeleteRootFolder | DeleteOptions.DoNotDeleteSubDirectories);
            Assert.True(Directory.Exists(P("deep", "sub")));
            Assert.False(File.Exists(P("deep", "a.txt")));

            FileSystemUtilities.DeleteFolder(P("deep"), DeleteOptions.BypassReadOnly);
            Assert.False(Directory.Exists(P("deep")));
        }

        [Fact]
        public async Task TaskQueueRunsQueuedWorkInOrderOneAtATime()
        {
            var order = new List<int>();
            using (var queue = new TaskQueue())
            {
                var first = queue.QueueTask(async () => { await Task.Delay(50); order.Add(1); });
                var second = queue.QueueTask(() => { order.Add(2); return 2; });
                Assert.Equal(2, await second);
                await first;
            }
            Assert.Equal(new[] { 1, 2 }, order);
        }

        [Fact]
        public void AnExclusiveFileLockKeepsOthersOutUntilReleased()
        {
            var path = P("lock.bin");
            using (var first = new FileStreamReservationLockToken(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, ResourceLockOptions.Default))
            using (var second = new FileStreamReservationLockToken(path, FileMode.OpenOrCreate, FileAccess.Read, ResourceLockOptions.Default))
            {
                Assert.True(first.TryAcquireLockImmediately());
                Assert.False(second.TryAcquireLockImmediately());
                first.ReleaseLock();
                Assert.True(second.TryAcquireLockImmediately());
            }
            Assert.Throws<ArgumentException>(() => new FileStreamReservationLockToken(path, FileMode.OpenOrCreate, FileAccess.Read, ResourceLockOptions.Persistent));
        }
    }
}
