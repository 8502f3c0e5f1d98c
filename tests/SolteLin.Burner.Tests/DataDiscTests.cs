/*
 * Tests data disc building, image files, burning, multisession merging, Video DVD layouts and
 * block-level writing on the simulated drives. Test input is made in fresh GUID-named folders
 * under Drives.Root, so tests do not share files. Input builds a folder with a 5-byte text file
 * and a 3000-byte binary in a subfolder. Results are checked by looking for those exact bytes
 * inside image files with Holds, by reading layouts back from images or discs, and by the error
 * code and facility through Failed. Burning tests reset the drives and open drive 0 with Recorder
 * before any DataDisc touches it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace SolteLin.Burner.Tests
{
    public class DataDiscTests
    {
        static string NewDir()
        {
            string dir = Path.Combine(Drives.Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Byte i is (i * seed + 1) truncated to a byte, so the pattern depends only on the index
        /// and seed and any prefix of a longer pattern equals a shorter one with the same seed.
        /// </summary>
        static byte[] Pattern(int size, int seed) => Enumerable.Range(0, size).Select(i => (byte)(i * seed + 1)).ToArray();

        static readonly byte[] Alpha = Encoding.ASCII.GetBytes("alpha"), Bravo = Pattern(3000, 5);

        // A folder holding a.txt and sub/b.bin.
        static string Input()
        {
            string dir = NewDir();
            File.WriteAllBytes(Path.Combine(dir, "a.txt"), Alpha);
            File.WriteAllBytes(Path.Combine(Directory.CreateDirectory(Path.Combine(dir, "sub")).FullName, "b.bin"), Bravo);
            return dir;
        }

        /// <summary>
        /// True when the whole data sequence appears contiguously somewhere in the image, which
        /// shows the file content was stored unsplit.
        /// </summary>
        static bool Holds(byte[] image, byte[] data) => image.AsSpan().IndexOf(data) >= 0;

        static Device Recorder(Engine engine)
        {
            engine.Initialize();
            using var devices = engine.CreateDeviceEnumerator();
            return devices.CreateDevice(0);
        }

        /// <summary>
        /// Asserts the call failed and that the object's error carries the expected code and
        /// facility.
        /// </summary>
        static void Failed(bool result, ErrorInfo error, int code, ErrorFacility facility)
        {
            Assert.False(result);
            Assert.Equal((code, facility), (error.Code, error.Facility));
        }

        [Fact]
        public void FolderIsWrittenToAnImageFile()
        {
            string image = Path.Combine(NewDir(), "folder.img");
            using var disc = new DataDisc { ImageType = ImageType.UdfIso, Bootable = true };
            disc.IsoVolumeProps.VolumeLabel = "SOLTELIN";
            disc.JolietVolumeProps.Publisher = "Publisher";
            disc.UdfVolumeProps.VolumeSet = "VolumeSet";
            disc.BootProps.LoadSegment = 0x7C0;
            disc.CachePolicy.SmallFilesCacheSize = 4096;
            var statuses = new List<DataDiscStatus>();
            var files = new List<string>();
            long done = 0;
            disc.OnStatus += (s, e) => statuses.Add(e.Status);
            disc.OnFileStatus += (s, e) => files.Add(e.FileName);
            disc.OnProgress += (s, e) => done = e.Position;

            // The folder's own name is passed with a second argument of true; the file list below
            // shows a.txt and sub/b.bin directly under the root.
            Assert.True(disc.SetImageLayoutFromFolder(Input(), true));
            Assert.True(disc.CreateImageFile(image));
            byte[] bytes = File.ReadAllBytes(image);
            Assert.Equal(bytes.Length, disc.ImageSizeInBytes);
            Assert.Equal(bytes.Length / 2048, disc.ImageSizeInBlocks);
            Assert.True(Holds(bytes, Alpha) && Holds(bytes, Bravo));
            // The first 2048-byte block is read as text and must name the volume properties and
            // both file paths.
            string manifest = Encoding.UTF8.GetString(bytes, 0, 2048);
            foreach (string text in new[] { "type 6", "SOLTELIN", "Publisher", "VolumeSet", "a.txt", "sub/b.bin" })
                Assert.Contains(text, manifest);
            Assert.Equal(new[] { DataDiscStatus.BuildingFileSystem, DataDiscStatus.WritingImage }, statuses);
            // File status names use a leading slash and forward slashes, relative to the layout
            // root.
            Assert.Equal(new[] { "/a.txt", "/sub/b.bin" }, files);
            // Final progress is the total file bytes: 5 + 3000 = 3005.
            Assert.Equal(Alpha.Length + Bravo.Length, done);
            Assert.Equal((true, (ushort)0x7C0, 4096), (disc.Bootable, disc.BootProps.LoadSegment, disc.CachePolicy.SmallFilesCacheSize));
        }

        /// <summary>
        /// Builds root/docs holding one file read from disk and one read from a memory stream.
        /// </summary>
        static DataFile Tree(string file, byte[] streamed)
        {
            var docs = new DataFile { IsDirectory = true, LongFilename = "docs" };
            docs.Children.Add(new DataFile { LongFilename = "c.txt", FilePath = file });
            docs.Children.Add(new DataFile { LongFilename = "s.bin", DataSource = DataSourceType.Stream, Stream = new MemoryStream(streamed) });
            var root = new DataFile { IsDirectory = true };
            root.Children.Add(docs);
            return root;
        }

        /// <summary>
        /// Building the tree in a separate, non-inlined method leaves the test with no reference to
        /// the DataFile objects, so the forced collection below checks that what the disc holds is
        /// enough to reach both files' data.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static bool SetTree(DataDisc disc, string file, byte[] streamed) => disc.SetImageLayout(Tree(file, streamed));

        [Fact]
        public void DataFileTreeWithAStreamIsWrittenAndLoadedBack()
        {
            string dir = NewDir(), file = Path.Combine(dir, "c.txt"), image = Path.Combine(dir, "tree.img");
            File.WriteAllBytes(file, Alpha);
            byte[] streamed = Pattern(5000, 7);
            using var disc = new DataDisc();
            Assert.True(SetTree(disc, file, streamed));
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.True(disc.CreateImageFile(image));
            byte[] bytes = File.ReadAllBytes(image);
            Assert.True(Holds(bytes, Alpha) && Holds(bytes, streamed));

            using var loaded = new DataDisc();
            Assert.True(loaded.LoadFromFile(image));
            // Loading an image reports its size in 2048-byte blocks, matching the file length.
            Assert.Equal(bytes.Length / 2048, loaded.LoadedImageSizeInBlocks);
            // Sizes 5 and 5000 come back from the loaded layout in the order the children were
            // added.
            Assert.Equal(new long[] { Alpha.Length, streamed.Length }, loaded.ImageLayout.Find("/docs").Children.Select(f => f.FileSize));
        }

        [Fact]
        public void LayoutIsBurnedAsATrack()
        {
            Drives.Reset();
            using var engine = new Engine();
            using var device = Recorder(engine);
            long free = device.MediaFreeSpace;
            // The reset drive holds the default blank DVD+RW, which accepts the incremental DVD
            // write method.
            using var disc = new DataDisc { Device = device, SimulateBurn = true, WriteMethod = WriteMethod.DvdIncremental };
            var statuses = new List<DataDiscStatus>();
            disc.OnStatus += (s, e) => statuses.Add(e.Status);
            Assert.True(disc.SetImageLayoutFromFolder(Input()));

            // The simulated write succeeds and leaves the medium blank.
            Assert.True(disc.WriteToDisc());
            Assert.True(device.MediaIsBlank);
            disc.SimulateBurn = false;
            // The real write is placed at the address the device gives for a new session.
            disc.SessionStartAddress = device.NewSessionStartAddress;
            Assert.True(disc.WriteToDisc());
            // Free space drops by exactly the image size in blocks.
            Assert.Equal(free - disc.ImageSizeInBlocks, device.MediaFreeSpace);
            Toc toc = device.ReadToc();
            Assert.Equal(1, toc.LastTrack);
            Assert.True(toc.Tracks[0].IsData);
            // Statuses from both writes accumulate, so the first comes from the simulated run and
            // the last from the real one.
            Assert.Equal(DataDiscStatus.Initializing, statuses[0]);
            Assert.Equal(DataDiscStatus.WritingLeadOut, statuses.Last());
        }

        [Fact]
        public void WritingFailsWithTheMatchingError()
        {
            Drives.Reset();
            using var engine = new Engine();
            using var device = Recorder(engine);
            using var disc = new DataDisc();
            // With neither layout nor device set, the missing layout is reported first.
            Failed(disc.WriteToDisc(), disc.Error, (int)DataDiscError.LayoutNotSet, ErrorFacility.DataDisc);
            Assert.False(disc.SetImageLayoutFromFolder(Path.Combine(NewDir(), "missing")));
            disc.SetImageLayoutFromFolder(Input());
            // A layout is set here, so the failure now comes from the missing device.
            Failed(disc.WriteToDisc(), disc.Error, (int)DataDiscError.DeviceNotSet, ErrorFacility.DataDisc);
            disc.Device = device;
            disc.WriteMethod = WriteMethod.Tao;
            // TAO is refused on the default DVD+RW medium.
            Failed(disc.WriteToDisc(), disc.Error, (int)DataDiscError.InvalidWriteMethod, ErrorFacility.DataDisc);
            disc.WriteMethod = WriteMethod.Unknown;
            Drives.SetMedia(0, "NoCurrentProfile");
            // Unknown passes the write method check, so the next failure comes from the absent
            // medium.
            Failed(disc.WriteToDisc(), disc.Error, (int)DataDiscError.MediumNotPresent, ErrorFacility.DataDisc);
            Drives.WriteDisc(0, "DvdPlusR", true, (1, false, new byte[2048]));
            // A closed DVD+R with one track is reported as incompatible rather than full.
            Failed(disc.WriteToDisc(), disc.Error, (int)DataDiscError.IncompatibleMedia, ErrorFacility.DataDisc);

            Drives.Reset();
            Drives.SetMedia(0, "CdR");
            var root = new DataFile { IsDirectory = true };
            // An 800 MiB zero-filled file (838,860,800 bytes) exceeds a blank CD-R's 359846 blocks
            // of 2048 bytes (about 737 million bytes).
            root.Children.Add(new DataFile { LongFilename = "big", DataSource = DataSourceType.ZeroPad, FileSize = 800L << 20 });
            disc.SetImageLayout(root);
            Failed(disc.WriteToDisc(), disc.Error, (int)DataDiscError.OutOfSpace, ErrorFacility.DataDisc);

            disc.SetImageLayoutFromFolder(Input());
            disc.OnContinueBurn += (s, e) => e.Continue = false;
            // The same refusal stops both image creation and burning with Interrupted, and the
            // medium stays blank.
            Failed(disc.CreateImageFile(Path.Combine(NewDir(), "x.img")), disc.Error, (int)DataDiscError.Interrupted, ErrorFacility.DataDisc);
            Failed(disc.WriteToDisc(), disc.Error, (int)DataDiscError.Interrupted, ErrorFacility.DataDisc);
            Assert.True(device.MediaIsBlank);
        }

        [Fact]
        public void LoadedLayoutMergedWithANewOneIsAppendedAsASession()
        {
            Drives.Reset();
            using var engine = new Engine();
            using var device = Recorder(engine);
            int firstBlocks;
            // The first disc object is disposed before the next steps, so the device is shared
            // only through the disc written to it.
            using (var first = new DataDisc { Device = device })
            {
                first.SetImageLayoutFromFolder(Input());
                Assert.True(first.WriteToDisc());
                firstBlocks = first.ImageSizeInBlocks;
            }
            string added = NewDir();
            File.WriteAllText(Path.Combine(added, "new.txt"), "november");
            using var next = new DataDisc();
            next.SetImageLayoutFromFolder(added);

            using var disc = new DataDisc { Device = device, CloseDisc = true };
            // Loading track 1 records which track the layout came from and the size of the first
            // image.
            Assert.True(disc.LoadFromDisc(1));
            Assert.Equal((1, firstBlocks), (disc.LoadTrackLayout, disc.LoadedImageSizeInBlocks));
            Assert.NotNull(disc.ImageLayout.Find("/sub/b.bin"));
            // Merging adds new.txt from the second layout; CloseDisc then closes the disc after
            // the second session.
            Assert.True(disc.Merge(next));
            Assert.True(disc.WriteToDisc());
            DiscInfo info = device.ReadDiscInfo();
            Assert.Equal(((short)2, DiscStatus.Closed), (info.Sessions, info.DiscStatus));

            using var check = new DataDisc { Device = device };
            Assert.True(check.LoadFromDisc(2));
            // Loading track 2 shows the merged root: the first session's entries plus new.txt.
            Assert.Equal(new[] { "a.txt", "new.txt", "sub" }, check.ImageLayout.Children.Select(f => f.LongFilename).OrderBy(n => n));
            string image = Path.Combine(NewDir(), "both.img");
            Assert.True(check.CreateImageFile(image));
            byte[] bytes = File.ReadAllBytes(image);
            // The image from the second session still contains the first session's file data as
            // well as the new file.
            Assert.True(Holds(bytes, Bravo) && Holds(bytes, Encoding.ASCII.GetBytes("november")));
        }

        [Fact]
        public void ImageFileAndStreamAreWrittenToDisc()
        {
            Drives.Reset();
            using var engine = new Engine();
            using var device = Recorder(engine);
            string image = Path.Combine(NewDir(), "disc.img");
            using var disc = new DataDisc { Device = device };
            disc.SetImageLayoutFromFolder(Input());
            disc.CreateImageFile(image);

            // Writing from a file and then from a stream of the same bytes adds two tracks, and
            // track 2 loads back with the same layout.
            Assert.True(disc.WriteImageToDisc(image));
            Assert.True(disc.WriteImageToDisc(new MemoryStream(File.ReadAllBytes(image))));
            Assert.Equal(2, device.ReadToc().LastTrack);
            Assert.True(disc.LoadFromDisc(2));
            Assert.Equal(Bravo.Length, disc.ImageLayout.Find("/sub/b.bin").FileSize);
        }

        [Fact]
        public void VideoDvdFolderBecomesADataDiscLayout()
        {
            string dir = NewDir(), ts = Directory.CreateDirectory(Path.Combine(dir, "VIDEO_TS")).FullName;
            byte[] vob = Pattern(4000, 3);
            File.WriteAllText(Path.Combine(ts, "VIDEO_TS.IFO"), "ifo");
            File.WriteAllText(Path.Combine(ts, "VTS_01_0.IFO"), "ifo");
            File.WriteAllBytes(Path.Combine(ts, "VTS_01_1.VOB"), vob);
            // The folder has only VIDEO_TS; full validation succeeds and the resulting layout also
            // holds an AUDIO_TS folder.
            using var video = new VideoDVD { Validation = VideoDVDValidation.Full };
            Assert.True(video.SetImageLayoutFromFolder(dir));
            DataFile layout = video.ImageLayout;
            Assert.NotNull(layout.Find("/AUDIO_TS"));

            string image = Path.Combine(dir, "video.img");
            using var disc = new DataDisc { DvdVideo = true };
            Assert.True(disc.SetImageLayout(layout));
            Assert.True(disc.CreateImageFile(image));
            Assert.True(Holds(File.ReadAllBytes(image), vob));

            DataFile videoTs = layout.Find("/VIDEO_TS");
            // Removes the only title VOB from the layout so validation of the edited layout fails
            // with VtsVobNotFound.
            videoTs.Children.Remove(videoTs.Find("/VTS_01_1.VOB"));
            Failed(video.SetImageLayout(layout), video.Error, (int)VideoDVDError.VtsVobNotFound, ErrorFacility.VideoDVD);
            // An empty folder fails on access to the VIDEO_TS IFO, not on a missing VOB.
            Failed(video.SetImageLayoutFromFolder(NewDir()), video.Error, (int)VideoDVDError.VideoTsIfoAccess, ErrorFacility.VideoDVD);
        }

        [Fact]
        public void BlockDeviceWritesBlocksAndFinalizesTheirLayout()
        {
            Drives.Reset();
            using var engine = new Engine();
            using var device = Recorder(engine);
            byte[] data = Pattern(4096, 9);
            using var block = new BlockDevice { Device = device, TempDiscID = "T1" };
            // Each 2048-byte write advances WriteAddress by one block, so two writes end at start
            // + 2.
            Assert.True(block.Open());
            int start = block.WriteAddress;
            Assert.True(block.Write(data, 0, 2048));
            Assert.True(block.Write(data, 2048, 2048));
            Assert.Equal(start + 2, block.WriteAddress);
            var root = new DataFile { IsDirectory = true };
            // This entry points at the blocks already written, via DataSourceType.Disc and the
            // start address, instead of supplying the data again.
            root.Children.Add(new DataFile { LongFilename = "blocks.bin", DataSource = DataSourceType.Disc, DiscAddress = start, FileSize = data.Length });
            Assert.True(block.FinalizeDisc(root, "BLOCKS", true, true, false, false));
            Assert.True(block.IsFinalized);
            Assert.True(block.Close());
            Assert.Equal("T1", block.TempDiscID);

            using var disc = new DataDisc { Device = device };
            // The finalized layout is read back from track 2, and an image built from it holds the
            // written bytes.
            Assert.True(disc.LoadFromDisc(2));
            string image = Path.Combine(NewDir(), "blocks.img");
            Assert.True(disc.CreateImageFile(image));
            Assert.True(Holds(File.ReadAllBytes(image), data));
        }

        [Fact]
        public void BlockDeviceWritesAtItsStartAddress()
        {
            Drives.Reset();
            // A DVD+RW left open with 4 pattern blocks already in track 1.
            Drives.WriteDisc(0, "DvdPlusRw", false, (1, false, Pattern(4 * 2048, 3)));
            using var engine = new Engine();
            using var device = Recorder(engine);
            byte[] data = Pattern(2048, 7);
            using var block = new BlockDevice { Device = device };
            // Opening at block 20, past the recorded area, and writing one block moves
            // WriteAddress to 21.
            Assert.True(block.Open(BlockDeviceOpenFlags.Write, 20));
            Assert.True(block.Write(data, 0, 2048));
            Assert.Equal(21, block.WriteAddress);
            // Reopening at block 1 overwrites recorded data in place on the rewritable medium.
            Assert.True(block.Open(BlockDeviceOpenFlags.Write, 1));
            Assert.True(block.Write(data, 0, 2048));
            Assert.True(block.Close());
            var buffer = new TrackBuffer(2048, 2);
            Assert.True(device.ReadData(buffer, 19, 2));
            // Block 19 was never written and reads as zeros; block 20 holds the new data.
            Assert.Equal(new byte[2048].Concat(data), buffer.Buffer);
            Assert.True(device.ReadData(buffer, 0, 2));
            // Block 0 keeps the original pattern, which equals Pattern(2048, 3) because the
            // pattern depends only on the index; block 1 was overwritten.
            Assert.Equal(Pattern(2048, 3).Concat(data), buffer.Buffer);
        }

        [Fact]
        public void BlockDeviceErrors()
        {
            Drives.Reset();
            using var engine = new Engine();
            using var device = Recorder(engine);
            using var noDevice = new BlockDevice();
            Failed(noDevice.Open(), noDevice.Error, (int)BlockDeviceError.DeviceNotSet, ErrorFacility.BlockDevice);
            using var block = new BlockDevice { Device = device };
            // Writing before Open is a command sequence error.
            Failed(block.Write(new byte[2048], 0, 2048), block.Error, (int)BlockDeviceError.CommandSequence, ErrorFacility.BlockDevice);
            Assert.True(block.Open());
            // 100 bytes is not a whole 2048-byte block.
            Failed(block.Write(new byte[100], 0, 100), block.Error, (int)BlockDeviceError.InvalidBlockSize, ErrorFacility.BlockDevice);
            // 2295104 is the blank DVD+RW's block count, so this start address lies past the last
            // block.
            Failed(block.Open(BlockDeviceOpenFlags.Write, 2295104), block.Error, (int)BlockDeviceError.InvalidParameters, ErrorFacility.BlockDevice);
            Drives.WriteDisc(0, "DvdPlusR", false, (1, false, new byte[2048]));
            // On write-once DVD+R with block 0 already recorded, opening for write at 0 is
            // refused.
            Failed(block.Open(BlockDeviceOpenFlags.Write, 0), block.Error, (int)BlockDeviceError.InvalidParameters, ErrorFacility.BlockDevice);
        }
    }
}
