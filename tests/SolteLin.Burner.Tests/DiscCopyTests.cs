using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace SolteLin.Burner.Tests
{
    public class DiscCopyTests
    {
        static byte[] Bytes(int size, int seed) => Enumerable.Range(0, size).Select(i => (byte)(i * seed)).ToArray();

        // Drive 0 holds a disc with a data track, then an audio track in a second session; drive 1 a blank disc.
        static (Engine, DeviceEnumerator, Device, Device) Load(string profile)
        {
            Drives.Reset();
            Drives.WriteDisc(0, profile, true, (1, false, Bytes(5000, 7)), (2, true, Bytes(2352 * 3, 3)));
            Drives.SetMedia(1, profile);
            var engine = new Engine();
            engine.Initialize();
            var devices = engine.CreateDeviceEnumerator();
            return (engine, devices, devices.CreateDevice(0), devices.CreateDevice(1));
        }

        // Both discs hold the same tracks and data: their tables of contents and copy images match.
        static void AssertSameDiscs(Device source, Device destination, bool cd)
        {
            var tracks = (Device d) => d.ReadToc().Tracks.Select(t => (t.SessionNumber, t.TrackNumber, t.Address, t.IsAudio));
            Assert.Equal(tracks(source), tracks(destination));
            string a = Path.Combine(Drives.Root, "a.img"), b = Path.Combine(Drives.Root, "b.img");
            var copy = new DiscCopy();
            Assert.True(cd ? copy.CreateImageFromCD(a, source) : copy.CreateImageFromDVD(a, source));
            Assert.True(cd ? copy.CreateImageFromCD(b, destination) : copy.CreateImageFromDVD(b, destination));
            Assert.Equal(File.ReadAllBytes(a), File.ReadAllBytes(b));
        }

        [Fact]
        public void CdImageIsCreatedAndWrittenToABlankCd()
        {
            var (engine, devices, source, destination) = Load("CdR");
            var copy = new DiscCopy();
            var statuses = new List<DiscCopyStatus>();
            var tracks = new List<(int, int)>();
            var progress = new List<int>();
            copy.OnStatus += (s, e) => statuses.Add(e.Status);
            copy.OnTrackStatus += (s, e) => tracks.Add((e.Track, e.Percent));
            copy.OnProgress += (s, e) => progress.Add(e.Position * 100 / e.All);
            string image = Path.Combine(Drives.Root, "cd.img");

            Assert.True(copy.CreateImageFromCD(image, source));
            copy.SimulateWrite = true;
            Assert.True(copy.WriteImageToCD(destination, image));
            Assert.True(destination.MediaIsBlank);
            copy.SimulateWrite = false;
            copy.DeleteImageAfterBurn = true;
            Assert.True(copy.WriteImageToCD(destination, image));
            Assert.False(File.Exists(image));

            AssertSameDiscs(source, destination, true);
            var read = new[] { DiscCopyStatus.ReadingToc, DiscCopyStatus.ReadingData };
            var write = new[] { DiscCopyStatus.WritingData, DiscCopyStatus.WritingLeadOut };
            Assert.Equal(read.Concat(write).Concat(write), statuses);
            Assert.Equal(Enumerable.Repeat(new[] { (1, 100), (2, 100) }, 3).SelectMany(t => t), tracks);
            Assert.Equal(100, progress.Last());
            engine.Dispose();
        }

        [Fact]
        public void DvdIsCopiedFromDriveZeroToDriveOne()
        {
            var (engine, devices, source, destination) = Load("DvdPlusR");
            var copy = new DiscCopy();
            Assert.True(copy.CopyDVD(destination, source));
            AssertSameDiscs(source, destination, false);
            Assert.Equal(DiscStatus.Closed, destination.ReadDiscInfo().DiscStatus);
            engine.Dispose();
        }

        [Fact]
        public void CopyErrorsNameTheirDevice()
        {
            var (engine, devices, source, destination) = Load("CdR");
            var copy = new DiscCopy();
            string image = Path.Combine(Drives.Root, "x.img");

            Assert.False(copy.CreateImageFromDVD(image, source));
            Assert.Equal((int)DiscCopyError.IncompatibleMedia, copy.Error.Code);
            Assert.Equal(ErrorFacility.DiscCopy, copy.Error.Facility);
            Assert.Same(source, copy.ErrorDevice);

            using var sameDrive = devices.CreateDevice(0);
            Assert.False(copy.CopyCD(sameDrive, source));
            Assert.Equal((int)DiscCopyError.DestinationAndSourceCoincide, copy.Error.Code);

            copy.OnContinueCopy += (s, e) => e.Continue = false;
            Assert.False(copy.CopyCD(destination, source));
            Assert.Equal((int)DiscCopyError.Interrupted, copy.Error.Code);
            Assert.True(destination.MediaIsBlank);

            Assert.False(copy.CopyCD(source, destination));
            Assert.Equal((int)DiscCopyError.DestinationDiscIsNotBlank, copy.Error.Code);
            Assert.Same(source, copy.ErrorDevice);
            engine.Dispose();
        }
    }
}
