using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace SolteLin.Burner.Tests
{
    public class DiscArchiveTests
    {
        static DataFile Folder(string name, params DataFile[] children)
        {
            var folder = new DataFile { IsDirectory = true, LongFilename = name };
            foreach (var c in children) folder.Children.Add(c);
            return folder;
        }

        static DataFile Item(string name, int size)
        {
            string path = Path.Combine(Drives.Root, "archive", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (size >= 0) System.IO.File.WriteAllBytes(path, Enumerable.Range(0, size).Select(i => (byte)(i + name.Length)).ToArray());
            return new DataFile { FilePath = path, LongFilename = name, FileSize = 100 };
        }

        static IEnumerable<string> Paths(DataFile dir, string prefix = "") =>
            dir.Children.SelectMany(c => c.IsDirectory ? Paths(c, prefix + "/" + c.LongFilename) : new[] { prefix + "/" + c.LongFilename });

        [Fact]
        public void ArchiveSpansDiscsWithEveryFileOnExactlyOne()
        {
            Drives.Reset();
            Drives.SetMedia(0, "CdRw");
            using var engine = new Engine();
            engine.Initialize();
            using var devices = engine.CreateDeviceEnumerator();
            using var device = devices.CreateDevice(0);
            using var archive = new DiscArchive();
            var content = Folder("", Item("index.txt", 300), Folder("docs", Enumerable.Range(1, 6).Select(i => Item("doc" + i + ".bin", 30000)).ToArray()));
            archive.Content = content;
            archive.Footer = Folder("", Item("index.txt", 500));
            // leave 40 blocks (80 KB) of each CD for the parts: about two docs a disc
            archive.OnFooterSize += (s, e) => e.Size = (device.MediaCapacity - 40) * 2048;
            var added = new List<string>();
            archive.OnAddFileToLayout += (s, e) => added.Add(e.File.LongFilename);
            var renamed = new List<string>();
            archive.OnRequestRename += (s, e) => renamed.Add(e.OriginalLayoutPath + ">" + e.NewLayoutPath);
            Assert.True(archive.PrepareArchive());

            var rolledBack = archive.PrepareLayout(device, false);
            var firstPart = Paths(rolledBack.Content).ToList();
            Assert.Equal(3, firstPart.Count); // index.txt, doc1, doc2
            Assert.True(archive.RollbackLayout(rolledBack));
            Assert.Equal("/index.txt>/index_1.txt", renamed.Single());

            var onDiscs = new List<string>();
            for (int disc = 0; archive.HasNextDisc; disc++)
            {
                var layout = archive.PrepareLayout(device, false);
                if (disc == 0) Assert.Equal(firstPart, Paths(layout.Content));
                Assert.Equal("/index_1.txt", Paths(layout.Footer).Single());
                layout.SetFooter(Folder("", Item("part.txt", 10)));
                layout.VolumeLabel = "PART" + disc;
                var completed = new List<string>();
                int progressed = 0;
                layout.OnFileComplete += (s, e) => completed.Add(e.LayoutPath);
                layout.OnProgress += (s, e) => progressed += e.Current == e.All ? 1 : 0;
                Assert.True(layout.Open());
                Assert.InRange(layout.ImageSize, 2, layout.MediaFreeSpace);
                Assert.True(layout.WriteContent());
                Assert.True(layout.WriteFooter());
                Assert.True(layout.WriteFileSystem());
                Assert.True(layout.Close());
                var written = Paths(layout.ContentOnDisc).ToList();
                Assert.Equal(completed, written);
                Assert.Equal(completed.Count, progressed);
                Assert.Equal("/part.txt", written.Last());
                onDiscs.AddRange(written.SkipLast(1));
                Assert.True(archive.CommitLayout(layout));
                device.Eject(true);
                device.Eject(false);
                Assert.True(disc < 5);
            }
            Assert.True(added.Count > 7);
            Assert.Equal(Paths(content).OrderBy(p => p), onDiscs.OrderBy(p => p));
        }

        [Fact]
        public void ArchiveErrorsAreReported()
        {
            Drives.Reset();
            Drives.SetMedia(0, "NoCurrentProfile");
            using var engine = new Engine();
            engine.Initialize();
            using var devices = engine.CreateDeviceEnumerator();
            using var device = devices.CreateDevice(0);
            var archive = new DiscArchive();
            archive.Content = Folder("", Item("gone.bin", -1));
            var sourceErrors = new List<DiscArchiveFileErrorEventArgs>();
            archive.OnSourceFileError += (s, e) => sourceErrors.Add(e);
            Assert.True(archive.PrepareArchive());
            Assert.Null(archive.PrepareLayout(device, true));
            Assert.Equal((int)DiscArchiveError.MediumNotPresent, archive.Error.Code);

            device.Eject(false);
            var layout = archive.PrepareLayout(device, true);
            var fileErrors = new List<DiscLayoutFileErrorEventArgs>();
            layout.OnFileError += (s, e) => fileErrors.Add(e);
            Assert.True(layout.Open());
            Assert.False(layout.WriteContent());
            Assert.Equal((int)DiscLayoutError.FileReadError, layout.Error.Code);
            Assert.Equal("/gone.bin", fileErrors.Single().LayoutPath);
            Assert.Equal((int)DiscArchiveError.FileMissing, sourceErrors.Single().Error.Code);
            Assert.EndsWith("gone.bin", sourceErrors.Single().SourcePath);

            layout.OnContinueWrite += (s, e) => e.Continue = false;
            Assert.False(layout.WriteContent());
            Assert.Equal((int)DiscLayoutError.Interrupted, layout.Error.Code);
            Assert.False(layout.WriteFileSystem());
            Assert.Equal((int)DiscLayoutError.CommandSequence, layout.Error.Code);
            Assert.False(archive.CommitLayout(layout));
            Assert.True(archive.HasNextDisc);
            archive.Dispose();
        }
    }
}
