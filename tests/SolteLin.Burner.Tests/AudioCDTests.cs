/*
 * Tests audio CD burning and ripping against the simulated drives that Drives resets and loads
 * with media. Each test resets the drives, sets the media and opens drive 0 through Recorder. It
 * then drives an AudioCD through its writes and reads, checking results, error codes and the
 * events raised. Input audio is built in memory by Pcm and, where a file is needed, wrapped by Wav
 * into a minimal WAV file under Drives.Root. Ripped output is compared after skipping the 44-byte
 * WAV header that the writer here also produces.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace SolteLin.Burner.Tests
{
    public class AudioCDTests
    {
        /// <summary>
        /// Opens the recorder at the given index: the engine is initialized before its enumerator
        /// is created, and the enumerator is disposed once the device has been created from it.
        /// </summary>
        internal static Device Recorder(int drive)
        {
            var engine = new Engine();
            engine.Initialize();
            using var devices = engine.CreateDeviceEnumerator();
            return devices.CreateDevice(drive);
        }

        // CD audio frames (2352 bytes each) with a pattern of their own.
        internal static byte[] Pcm(int frames, int seed) => Enumerable.Range(0, frames * 2352).Select(i => (byte)(i * 7 + seed)).ToArray();

        /// <summary>
        /// Writes the PCM data as a 44-byte-header WAV file in Drives.Root and returns its path.
        /// The header declares 16-bit stereo at 44100 Hz, so byte rate 44100 * 4 and block align 4,
        /// and RIFF size 36 + data length.
        /// </summary>
        static string Wav(string name, byte[] pcm)
        {
            var wav = new MemoryStream();
            var w = new BinaryWriter(wav);
            w.Write("RIFF"u8.ToArray()); w.Write(36 + pcm.Length); w.Write("WAVEfmt "u8.ToArray()); w.Write(16);
            w.Write((short)1); w.Write((short)2); w.Write(44100); w.Write(44100 * 4); w.Write((short)4); w.Write((short)16);
            w.Write("data"u8.ToArray()); w.Write(pcm.Length); w.Write(pcm);
            // The root is created here because Drives.Reset may have left it absent.
            Directory.CreateDirectory(Drives.Root);
            string path = Path.Combine(Drives.Root, name);
            File.WriteAllBytes(path, wav.ToArray());
            return path;
        }

        [Fact]
        public void AudioCDWritesOneTrackPerInputWithCDTextAndRipsThemBack()
        {
            Drives.Reset();
            Drives.SetMedia(0, "CdR");
            using var device = Recorder(0);
            byte[] one = Pcm(400, 1), two = Pcm(500, 2);
            // The file input holds 400 frames; the stream input uses frames 100 to 450 of a
            // 500-frame buffer.
            var fromFile = new AudioInput { FilePath = Wav("one.wav", one) };
            var fromStream = new AudioInput
            {
                Stream = new MemoryStream(two), Storage = AudioStorageType.Stream, StartFrame = 100, EndFrame = 450,
                AudioFormat = new PCMAudioFormat { Channels = 2, SamplesPerSec = 44100, BitsPerSample = 16 },
            };
            var text = new CDText { Language = CDTextLanguage.Catalan, RawData = new byte[] { 1, 2, 3 } };
            text.Items[0] = new CDTextItem { Title = "Album", Performer = "Band" };
            text.Items[1] = new CDTextItem { Title = "First" };
            text.Items[2] = new CDTextItem { Title = "Second" };
            using var cd = new AudioCD { Device = device, CDText = text, WriteMethod = WriteMethod.Sao, CloseDisc = true };
            cd.AudioInputs.Add(fromFile);
            cd.AudioInputs.Add(fromStream);

            // EndFrame minus StartFrame: 450 - 100 = 350 frames.
            Assert.Equal(350, cd.GetInputLength(fromStream));
            Assert.Equal(350, ((AudioInput)new AudioInput { FullLength = 350 }.Clone()).FullLength);
            // Session length is 150 leading frames plus both tracks: 150 + 400 + 350 = 900.
            Assert.Equal(150 + 400 + 350, cd.SessionLength);
            var session = cd.CreateCDSession();
            // The second track starts right after the first: 150 + 400 = 550.
            Assert.Equal(new[] { 150, 550 }, session.Tracks.Select(t => t.Start));
            // Trimming the session's track rather than the input makes the second track 300 frames
            // long on the disc.
            session.Tracks[1].End -= 50; // the session set cuts the second track short
            cd.CDSession = session;

            var statuses = new List<AudioCDStatus>();
            int track = 0, position = 0;
            cd.OnWriteStatus += (s, e) => statuses.Add(e.Status);
            cd.OnWriteTrack += (s, e) => track = e.Track;
            cd.OnWriteProgress += (s, e) => position = e.Position;
            Assert.True(cd.WriteToCD(), cd.Error.Message);
            // The first two statuses are not checked; from the third on they must run decoding,
            // writing, lead-out in that order.
            Assert.Equal(new[] { AudioCDStatus.DecodingAudio, AudioCDStatus.Writing, AudioCDStatus.WritingLeadOut }, statuses.Skip(2));
            // The last progress position is the frames written: 400 + 300 = 700.
            Assert.Equal((2, 700, DiscStatus.Closed), (track, position, device.ReadDiscInfo().DiscStatus));
            Assert.Equal(new[] { 400, 300 }, device.ReadToc().Tracks.Where(t => t.IsAudio).Select(t => device.ReadTrackInfoEx(t.TrackNumber).TrackSize));

            string ripped = Path.Combine(Drives.Root, "ripped.wav");
            Assert.True(cd.ReadFromCD(1, new AudioOutput { FilePath = ripped }));
            // Track 1 comes back byte for byte as the file's PCM after the 44-byte header.
            Assert.Equal(one, File.ReadAllBytes(ripped).Skip(44));
            var stream = new MemoryStream();
            Assert.True(cd.ReadFromCD(2, new AudioOutput { Stream = stream, Storage = AudioStorageType.Stream }));
            // Track 2 holds the 300 frames starting at frame 100 of the stream: the 350-frame
            // range cut by the 50 trimmed from its end.
            Assert.Equal(two.Skip(100 * 2352).Take(300 * 2352), stream.ToArray().Skip(44));

            var read = device.ReadCDText();
            Assert.Equal(new[] { "Album", "First", "Second" }, read.Items.Values.Select(i => i.Title));
            Assert.Equal("Band", read.Items[0].Performer);
            Assert.Equal((CDTextLanguage.Catalan, CDTextCodePage.System), (read.Language, read.CodePage));
            // CD-Text language, titles, performer and raw bytes survive the round trip, with the
            // code page read back as System.
            Assert.Equal(new byte[] { 1, 2, 3 }, read.RawData);
        }

        [Fact]
        public void AudioCDWriteFailsOnUnreadableInputCancelAndWrongMediaAndSimulatesWithoutWriting()
        {
            Drives.Reset();
            Drives.SetMedia(0, "CdRw");
            using var device = Recorder(0);
            using var cd = new AudioCD { Device = device };
            var good = new AudioInput { FilePath = Wav("good.wav", Pcm(10, 3)) };
            var missing = new AudioInput { FilePath = Path.Combine(Drives.Root, "missing.wav") };
            cd.AudioInputs.Add(good);
            cd.AudioInputs.Add(missing);
            // The missing file makes the write fail, and ErrorInput points at that input, not at
            // the good one.
            Assert.False(cd.WriteToCD());
            Assert.Equal((int)AudioCDError.InputError, cd.Error.Code);
            Assert.Same(missing, cd.ErrorInput);

            cd.AudioInputs.Remove(missing);
            // A 10-frame input is reported as 300 frames, the minimum track length.
            Assert.Equal(300, cd.GetInputLength(good)); // padded to the minimum track length
            cd.SimulateBurn = true;
            Assert.True(cd.WriteToCD());
            // A simulated burn reports success yet leaves the medium blank.
            Assert.True(device.MediaIsBlank);

            cd.SimulateBurn = false;
            // Refusing to continue stops the write with Interrupted and nothing recorded.
            cd.OnContinueWrite += (s, e) => e.Continue = false;
            Assert.False(cd.WriteToCD());
            Assert.Equal((int)AudioCDError.Interrupted, cd.Error.Code);
            Assert.True(device.MediaIsBlank);

            Drives.SetMedia(0, "DvdPlusRw");
            Assert.False(cd.WriteToCD());
            // A DVD medium fails in the device facility, not with an AudioCD error code.
            Assert.Equal((ErrorFacility.Device, (int)DeviceError.IncompatibleMedium), (cd.Error.Facility, cd.Error.Code));
        }

        [Fact]
        public void AudioCDRipsAnLbaRangeWithEventsAndStopsWhenAsked()
        {
            Drives.Reset();
            byte[] pcm = Pcm(200, 4);
            // Session 1 on a CD-R gets a 200-frame audio track followed by a one-block data track.
            Drives.WriteDisc(0, "CdR", true, (1, true, pcm), (1, false, new byte[2048]));
            using var device = Recorder(0);
            using var cd = new AudioCD { Device = device };
            var statuses = new List<AudioCDStatus>();
            int position = 0;
            cd.OnReadStatus += (s, e) => statuses.Add(e.Status);
            cd.OnReadProgress += (s, e) => position = e.Position;
            var stream = new MemoryStream();
            // Rips 100 frames starting at LBA 10, so the output is frames 10 to 109 of the PCM and
            // the last progress position is 100.
            Assert.True(cd.ReadFromCD(10, 100, new AudioOutput { Stream = stream }));
            Assert.Equal(pcm.Skip(10 * 2352).Take(100 * 2352), stream.ToArray().Skip(44));
            Assert.Contains(AudioCDStatus.Reading, statuses);
            Assert.Equal(100, position);

            // Track 2 is the data track, so ripping it fails with InvalidTrack.
            Assert.False(cd.ReadFromCD(2, new AudioOutput { Stream = new MemoryStream() }));
            Assert.Equal((int)AudioCDError.InvalidTrack, cd.Error.Code);
            cd.OnContinueRead += (s, e) => e.Continue = false;
            // With the continue handler refusing, even the audio track fails with Interrupted.
            Assert.False(cd.ReadFromCD(1, new AudioOutput { Stream = new MemoryStream() }));
            Assert.Equal((int)AudioCDError.Interrupted, cd.Error.Code);
        }
    }
}
