/*
 * Builds small PCM WAV files in memory and checks how MediaInfo reads them from a file, a stream
 * or pushed buffers, how load errors are reported, and how MediaSocket is built from a loaded
 * MediaInfo or from a named preset. TempFolder gives each file-based test its own folder under the
 * temp path and removes it, with everything in it, on Dispose, so tests cannot clash over file
 * names. Wav.Make writes the header, counting data bytes and an optional title chunk. Each test
 * derives the expected channels, rate, bitrate and duration from the numbers it passes to
 * Wav.Make.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace SolteLin.AVBlocks.Tests
{
    // A fresh folder under the temp folder, deleted afterwards.
    public sealed class TempFolder : IDisposable
    {
        /// <summary>
        /// Inside this class the name Path refers to this field, so the System.IO.Path helpers must
        /// be written out in full; the random file name keeps separate instances apart.
        /// </summary>
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "avb2_" + System.IO.Path.GetRandomFileName());

        public TempFolder() { Directory.CreateDirectory(Path); }

        /// <summary>
        /// Returns the full path for name inside the folder; with null content nothing is written,
        /// so the returned path may name a file that does not exist.
        /// </summary>
        public string File(string name, byte[] content = null)
        {
            string file = System.IO.Path.Combine(Path, name);
            if (content != null)
                System.IO.File.WriteAllBytes(file, content);
            return file;
        }

        /// <summary>
        /// Deletes recursively, so every file a test wrote is removed along with the folder.
        /// </summary>
        public void Dispose() { Directory.Delete(Path, true); }
    }

    public static class Wav
    {
        // a PCM WAV: 16-bit, the given channels and rate, dataBytes of counting bytes, an optional LIST/INFO title
        public static byte[] Make(int channels, int rate, int dataBytes, string title = null)
        {
            MemoryStream wav = new MemoryStream();
            BinaryWriter w = new BinaryWriter(wav);
            // The INAM size counts the title and its terminating NUL, and one more NUL is added
            // when the title length is even so the text stays word-aligned; for example, Song
            // gives size 5, six text bytes and an 18-byte INFO body.
            byte[] info = title == null ? new byte[0] : Encoding.ASCII.GetBytes("INFOINAM").Concat(BitConverter.GetBytes(title.Length + 1))
                .Concat(Encoding.ASCII.GetBytes(title + "\0" + (title.Length % 2 == 0 ? "\0" : ""))).ToArray();
            // The RIFF size is written as 0 here and patched at the end, once the full length is
            // known.
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(0); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            // The fmt chunk is 16 bytes with format 1 (PCM); the byte rate is rate × channels × 2,
            // so 8000 Hz stereo gives 32000 bytes a second.
            w.Write(16); w.Write((short)1); w.Write((short)channels); w.Write(rate); w.Write(rate * channels * 2);
            // Block align is 2 bytes per channel and samples are 16 bits, so the data always
            // starts after a 44-byte header.
            w.Write((short)(channels * 2)); w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data")); w.Write(dataBytes);
            // Data bytes count upward and wrap every 256.
            for (int i = 0; i < dataBytes; i++) w.Write((byte)i);
            // The LIST chunk follows the data, so a reader must walk past the data chunk to find
            // the title.
            if (info.Length > 0) { w.Write(Encoding.ASCII.GetBytes("LIST")); w.Write(info.Length); w.Write(info); }
            // The RIFF size is the total length minus the 8 bytes of the RIFF tag and size field.
            w.Seek(4, SeekOrigin.Begin); w.Write((int)wav.Length - 8);
            return wav.ToArray();
        }
    }

    public class MediaInfoTests
    {
        /// <summary>
        /// Library calls act on static state, so Initialize is paired with Shutdown at the end;
        /// SetLicense reports the demo status whatever key it is given.
        /// </summary>
        [Fact]
        public void LibraryVersionAndLicenceNeverLicensed()
        {
            Assert.True(Library.Initialize());
            Assert.Contains("core: SolteLin AVBlocks stand-in", Library.Description);
            Assert.Contains(string.Format("{0}.{1}.{2}", Library.MajorVersion, Library.MinorVersion, Library.PatchVersion), Library.Description);
            Assert.Equal(LicenseStatusFlags.DemoBuild, Library.SetLicense("any key"));
            Assert.Equal(LicenseStatusFlags.DemoBuild, Library.LicenseStatus);
            Assert.False(Library.IsLicensed("AVBlocks", "Transcoder"));
            Library.Shutdown();
        }

        [Fact]
        public void FileWavGivesAudioStreamAndMetadata()
        {
            using (TempFolder tmp = new TempFolder())
            using (MediaInfo info = new MediaInfo())
            {
                // Two channels at 8000 Hz with 32000 data bytes give 4 bytes a frame and 32000
                // bytes a second, so the duration is 1.0 s and the bitrate is 8000 × 2 × 16 =
                // 256000.
                info.InputFile = tmp.File("a.wav", Wav.Make(2, 8000, 32000, "Song"));
                Assert.True(info.Load());
                Assert.Equal(StreamType.Wave, info.StreamType);
                AudioStreamInfo a = Assert.IsType<AudioStreamInfo>(Assert.Single(info.Streams));
                Assert.Equal(new object[] { StreamType.LPCM, 2, 8000, 16, 4, 256000, 1.0 },
                    new object[] { a.StreamType, a.Channels, a.SampleRate, a.BitsPerSample, a.BytesPerFrame, a.Bitrate, a.Duration });
                // The title is read from the LIST chunk that sits after the data.
                Assert.Equal("Song", info.Metadata.Attributes.Single(m => m.Name == Meta.Title).Value);
            }
        }

        [Fact]
        public void StreamOfOtherDataGivesDataStream()
        {
            using (MediaInfo info = new MediaInfo())
            {
                // Bytes that are not a RIFF WAV still load, as a single stream of media type Data
                // with an unknown subtype and empty but non-null metadata.
                info.InputStream = new MemoryStream(Encoding.ASCII.GetBytes("not a wav file at all"));
                Assert.True(info.Load());
                Assert.Equal(MediaType.Data, Assert.Single(info.Streams).MediaType);
                Assert.Equal(StreamSubType.Unknown, info.StreamSubType);
                Assert.NotNull(info.Metadata);
                Assert.Empty(info.Metadata.Attributes);
            }
        }

        [Fact]
        public void PushedBuffersAreReadOnceTheHeaderIsComplete()
        {
            byte[] wav = Wav.Make(1, 22050, 4410);
            using (MediaInfo info = new MediaInfo())
            {
                // The 44-byte header is split after 20 bytes, so the first push is accepted but
                // nothing can be parsed yet.
                Assert.True(info.Push(new MediaBuffer(wav.Take(20).ToArray())));
                Assert.False(info.IsReady);
                Assert.True(info.Push(new MediaBuffer(wav.Skip(20).ToArray())));
                // A null buffer marks the end of stream; after it, further pushes return false and
                // the info is ready.
                Assert.True(info.Push(null));
                Assert.False(info.Push(new MediaBuffer(new byte[] { 1 })));   // after the end of stream
                Assert.True(info.IsReady);
                AudioStreamInfo a = Assert.IsType<AudioStreamInfo>(Assert.Single(info.Streams));
                Assert.Equal(1, a.Channels);
                // Mono 16-bit audio at 22050 Hz is 44100 bytes a second, so 4410 bytes last 0.1 s.
                Assert.Equal(0.1, a.Duration, 6);
            }
        }

        [Fact]
        public void MissingInputFileFailsWithStreamError()
        {
            using (MediaInfo info = new MediaInfo())
            {
                // A file that does not exist fails Load with a codec StreamOpen error whose hint
                // is that path.
                info.InputFile = Path.Combine(Path.GetTempPath(), "avb2_missing.wav");
                Assert.False(info.Load());
                Assert.Equal(ErrorFacility.Codec, info.Error.Facility);
                Assert.Equal((int)CodecError.StreamOpen, info.Error.Code);
                Assert.Equal(info.InputFile, info.Error.Hint);
            }
            // A MediaInfo with no input set fails Load with InvalidOperation and still gives a
            // message.
            using (MediaInfo info = new MediaInfo())
            {
                Assert.False(info.Load());
                Assert.Equal((int)CodecError.InvalidOperation, info.Error.Code);
                Assert.False(string.IsNullOrEmpty(info.Error.Message));
            }
        }

        [Fact]
        public void SocketsFromMediaInfoAndPresets()
        {
            using (TempFolder tmp = new TempFolder())
            using (MediaInfo info = new MediaInfo())
            {
                info.InputFile = tmp.File("a.wav", Wav.Make(2, 44100, 400));
                Assert.True(info.Load());
                // FromMediaInfo carries over the container type and one pin holding the loaded
                // audio stream info.
                MediaSocket s = MediaSocket.FromMediaInfo(info);
                Assert.Equal(StreamType.Wave, s.StreamType);
                Assert.Equal(44100, ((AudioStreamInfo)Assert.Single(s.Pins).StreamInfo).SampleRate);
            }

            // A preset gives the container type and one pin per stream in the preset's order, here
            // video first and then audio.
            MediaSocket mp4 = MediaSocket.FromPreset(Preset.Video.Generic.MP4.H264_AAC);
            Assert.Equal(StreamType.Mp4, mp4.StreamType);
            Assert.Equal(new[] { StreamType.H264, StreamType.Aac }, mp4.Pins.Select(p => p.StreamInfo.StreamType));

            MediaSocket cd = MediaSocket.FromPreset(Preset.Audio.AudioCD.WAV);
            AudioStreamInfo a = (AudioStreamInfo)Assert.Single(cd.Pins).StreamInfo;
            Assert.Equal(new object[] { StreamType.Wave, StreamType.LPCM, 44100, 2, 16 },
                new object[] { cd.StreamType, a.StreamType, a.SampleRate, a.Channels, a.BitsPerSample });

            // The first pin of this preset holds the video stream, with its frame size and rate.
            VideoStreamInfo v = (VideoStreamInfo)MediaSocket.FromPreset(Preset.Video.BDAV.H264_1280x720_2398p_PCM).Pins[0].StreamInfo;
            Assert.Equal(new object[] { 1280, 720, 23.976 }, new object[] { v.FrameWidth, v.FrameHeight, v.FrameRate });

            // An unknown preset name gives null rather than an exception.
            Assert.Null(MediaSocket.FromPreset("mkv.hevc.opus"));
        }
    }
}
