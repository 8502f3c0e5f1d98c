/*
 * Runs MediaInfo and Transcoder end to end on mono 8000 Hz 16-bit WAV data built in memory by Wav;
 * at 16000 bytes a second, any data length gives an expected duration. Each test gets a fresh temp
 * folder, created when the instance is built and removed on Dispose, where WavFile writes in.wav
 * and transcodes write out.wav. Inputs come as files, streams, pushed managed or unmanaged
 * samples, and pin-only sockets. Outputs are compared byte for byte with the input, read back
 * through MediaInfo, or pulled as samples. The error cases check the facility and code left in
 * Error after Open, Run or Push returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using SolteLin.AVBlocks;
using Xunit;

namespace SolteLin.AVBlocks.Tests
{
    // MediaInfo and Transcoder through the clr4 wrapper on the stand-in engine, on WAV files made here.
    public class TranscodeTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own folder.
        /// </summary>
        readonly string dir = Directory.CreateTempSubdirectory("avb4-").FullName;

        public void Dispose() { Directory.Delete(dir, true); }

        // PCM WAV, 8000 Hz, mono, 16 bits (16000 bytes a second), with an INFO title
        internal static byte[] Wav(int dataBytes, string title = "Tone")
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            // Two NULs end the title, so Tone becomes 6 bytes.
            byte[] name = System.Text.Encoding.ASCII.GetBytes(title + "\0\0");
            // The RIFF size is left at 0 and patched after all bytes are written.
            w.Write("RIFF"u8); w.Write(0); w.Write("WAVE"u8);
            // The fmt chunk declares PCM, 1 channel, 8000 Hz and 16000 bytes a second.
            w.Write("fmt "u8); w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000);
            w.Write((short)2); w.Write((short)16);
            // Here the LIST chunk comes before the data; its size counts the INFO tag, the INAM
            // tag and its length field, and the title, so Tone gives 18 and the header totals 70
            // bytes before the samples.
            w.Write("LIST"u8); w.Write(4 + 8 + name.Length); w.Write("INFO"u8); w.Write("INAM"u8); w.Write(name.Length); w.Write(name);
            w.Write("data"u8); w.Write(dataBytes);
            // Sample bytes cycle through the values 0 to 250.
            for (int i = 0; i < dataBytes; i++) w.Write((byte)(i % 251));
            // Flushing puts every byte written through the writer into the stream before it is
            // copied out.
            w.Flush();
            byte[] b = ms.ToArray();
            // The RIFF size is the total length minus the 8-byte RIFF tag and size field.
            BitConverter.GetBytes(b.Length - 8).CopyTo(b, 4);
            return b;
        }

        /// <summary>
        /// Writes in.wav, overwriting any earlier one; the default of 32000 bytes lasts 2.0 s.
        /// </summary>
        string WavFile(int dataBytes = 32000)
        {
            string path = Path.Combine(dir, "in.wav");
            File.WriteAllBytes(path, Wav(dataBytes));
            return path;
        }

        /// <summary>
        /// Checks the audio fields that Wav always writes, the Tone title, and a duration matching
        /// seconds to 3 decimal places.
        /// </summary>
        static void CheckTone(MediaSocket socket, double seconds)
        {
            Assert.Equal(StreamType.Wave, socket.StreamType);
            var a = Assert.IsType<AudioStreamInfo>(socket.Pins.Single().StreamInfo);
            Assert.Equal((StreamType.LPCM, 1, 8000, 16, 2), (a.StreamType, a.Channels, a.SampleRate, a.BitsPerSample, a.BytesPerFrame));
            Assert.Equal(seconds, a.Duration, 3);
            Assert.Equal("Tone", socket.Metadata.Attributes.Single(m => m.Name == Meta.Title).Value);
        }

        static Transcoder NewTranscoder(MediaSocket input, MediaSocket output)
        {
            // Without AllowDemoMode, Open fails as unlicensed, as Transcode_Errors shows.
            var t = new Transcoder { AllowDemoMode = true };
            t.Inputs.Add(input);
            t.Outputs.Add(output);
            return t;
        }

        /// <summary>
        /// The socket has no file or stream, only one pin describing mono 8000 Hz PCM, so its
        /// samples must be pushed and pulled.
        /// </summary>
        static MediaSocket PinSocket()
        {
            var s = new MediaSocket();
            s.Pins.Add(new MediaPin { StreamInfo = new AudioStreamInfo { StreamType = StreamType.LPCM, Channels = 1, SampleRate = 8000, BitsPerSample = 16, BytesPerFrame = 2 } });
            return s;
        }

        [Fact]
        public void Library_ReportsVersionAndStaysUnlicensed()
        {
            Assert.True(Library.Initialize());
            // The description starts with the version triple built from the three version
            // properties.
            Assert.StartsWith($"AVBlocks.NET {Library.MajorVersion}.{Library.MinorVersion}.{Library.PatchVersion} CLR4, core: SolteLin", Library.Description);
            // Any key leaves the demo status in place, and nothing is reported as licensed.
            Assert.Equal(LicenseStatusFlags.DemoBuild, Library.SetLicense("any key"));
            Assert.Equal(LicenseStatusFlags.DemoBuild, Library.LicenseStatus);
            Assert.False(Library.IsLicensed("AVBlocks", "Transcoder"));
            Library.Shutdown();
        }

        [Fact]
        public void MediaInfo_OfFile_ThroughInputsAndObsoleteForms()
        {
            string wav = WavFile();
            using (var info = new MediaInfo())
            {
                info.Inputs[0].File = wav;
                Assert.True(info.Open());
                Assert.True(info.IsReady);
                // The output socket keeps the path of the input file.
                Assert.Equal(wav, info.Outputs[0].File);
                CheckTone(info.Outputs[0], 2.0);
            }
#pragma warning disable 618
            using (var old = new MediaInfo { InputFile = wav })
            {
                Assert.True(old.Load());
                Assert.Equal(StreamType.Wave, old.StreamType);
                Assert.Equal(8000, Assert.IsType<AudioStreamInfo>(old.Streams.Single()).SampleRate);
                Assert.Equal("Tone", old.Metadata.Attributes[0].Value);
            }
#pragma warning restore 618
        }

        [Fact]
        public void MediaInfo_OfStream_FeedsTranscoderThroughFromMediaInfo()
        {
            // 24000 bytes last 1.5 s.
            byte[] wav = Wav(24000);
            var input = new MemoryStream(wav);
            var output = new MemoryStream();
            using var info = new MediaInfo();
            info.Inputs[0].Stream = input;

            MediaSocket socket = MediaSocket.FromMediaInfo(info);   // opens the MediaInfo
            CheckTone(info.Outputs[0], 1.5);
            // The socket holds the same input stream instance that was given to MediaInfo.
            Assert.Same(input, socket.Stream);
            Assert.Equal(StreamType.LPCM, socket.Pins[0].StreamInfo.StreamType);

            using var t = NewTranscoder(socket, new MediaSocket { Stream = output, StreamType = StreamType.Wave });
            Assert.True(t.Open(), t.Error.Message);
            Assert.True(t.Run(), t.Error.Message);
            t.Close();
            // A WAV-to-WAV run in the same format writes bytes identical to the input.
            Assert.Equal(wav, output.ToArray());
        }

        [Fact]
        public void MediaInfo_OfPushedSamples()
        {
            byte[] wav = Wav(16000);
            using var info = new MediaInfo();
            // The first sample holds only 20 of the 70 header bytes.
            var sample = new MediaSample { Buffer = new MediaBuffer(wav.Take(20).ToArray()) };
            Assert.True(info.Push(0, sample));
            // Push consumes the sample's buffer, leaving its data size at 0.
            Assert.Equal(0, sample.Buffer.DataSize);
            Assert.False(info.IsReady);   // the header is not complete yet
            // The rest is pushed in 4000-byte pieces; the file is 16070 bytes in all, so the last
            // piece holds 50.
            for (int at = 20; at < wav.Length; at += 4000)
                Assert.True(info.Push(0, new MediaSample { Buffer = new MediaBuffer(wav.Skip(at).Take(4000).ToArray()) }));
            // EndOfStream closes input 0; after it, Push returns false while Flush still succeeds.
            Assert.True(info.EndOfStream(0));
            Assert.False(info.Push(0, new MediaSample { Buffer = new MediaBuffer(new byte[] { 1 }) }));   // after the end of stream
            Assert.True(info.Flush());
            Assert.True(info.IsReady);
            CheckTone(info.Outputs[0], 1.0);
            // MediaInfo yields no samples, so Pull returns false.
            Assert.False(info.Pull(out _, new MediaSample()));
            info.Close();
            // Close clears the parsed state, so IsReady is false again.
            Assert.False(info.IsReady);

            using var data = new MediaInfo();   // bytes that are not WAV: one data stream
            Assert.True(data.Push(0, new MediaSample { Buffer = new MediaBuffer(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 }) }));
            // A null sample ends the stream, in the same way as EndOfStream.
            Assert.True(data.Push(0, null));
            Assert.Equal(MediaType.Data, data.Outputs[0].Pins[0].StreamInfo.MediaType);
            // Index 5 names no input, so Push fails with a codec error.
            Assert.False(data.Push(5, null));
            Assert.Equal(ErrorFacility.Codec, data.Error.Facility);
        }

        [Fact]
        public void Transcode_FileToFileWithPreset_FiresEvents()
        {
            string wav = WavFile(), outFile = Path.Combine(dir, "out.wav");
            MediaSocket output = MediaSocket.FromPreset(Preset.Audio.AudioCD.WAV);
            Assert.Equal(StreamType.Wave, output.StreamType);
            var a = Assert.IsType<AudioStreamInfo>(output.Pins.Single().StreamInfo);
            Assert.Equal((StreamType.LPCM, 44100, 2, 16), (a.StreamType, a.SampleRate, a.Channels, a.BitsPerSample));
            // An unknown preset name gives null.
            Assert.Null(MediaSocket.FromPreset("no.such.preset"));
            output.File = outFile;

            var progress = new List<double>();
            var status = new List<TranscoderStatus>();
            using var t = NewTranscoder(new MediaSocket { File = wav }, output);
            // Every progress event must report the 2.0 s total of the 32000-byte input, while the
            // handlers collect current times and statuses.
            t.OnProgress += (s, e) => { progress.Add(e.CurrentTime); Assert.Equal(2.0, e.TotalTime, 2); };
            t.OnStatus += (s, e) => status.Add(e.Status);
            Assert.True(t.Open(), t.Error.Message);
            Assert.True(t.Run(), t.Error.Message);
            t.Close();
            // The written file is expected to match the input file byte for byte.
            Assert.Equal(File.ReadAllBytes(wav), File.ReadAllBytes(outFile));
            Assert.NotEmpty(progress);
            // OnStatus fires once, with Completed.
            Assert.Equal(new[] { TranscoderStatus.Completed }, status);
        }

        [Fact]
        public void Transcode_Errors()
        {
            // 200000 bytes last 12.5 s.
            string wav = WavFile(200000), outFile = Path.Combine(dir, "out.wav");
            using (var t = new Transcoder())   // no AllowDemoMode: the stand-in is never licensed
            {
                t.Inputs.Add(new MediaSocket { File = wav });
                t.Outputs.Add(new MediaSocket { File = outFile });
                Assert.False(t.Open());
                // Without AllowDemoMode, Open fails with an unlicensed-feature error.
                Assert.Equal((ErrorFacility.AVBlocks, (int)AVBlocksError.UnlicensedFeature), (t.Error.Facility, t.Error.Code));
            }
            using (var t = NewTranscoder(new MediaSocket { File = wav }, new MediaSocket { File = outFile }))
            {
                // Setting Continue to false in OnContinue lets Open succeed but makes Run stop and
                // fail with a message containing interrupted.
                t.OnContinue += (s, e) => e.Continue = false;
                Assert.True(t.Open());
                Assert.False(t.Run());
                Assert.Contains("interrupted", t.Error.Message);
            }
            // An input with no output leaves no chain to build, so Open fails with NoChain.
            using (var t = new Transcoder { AllowDemoMode = true })
            {
                t.Inputs.Add(new MediaSocket { File = wav });
                Assert.False(t.Open());
                Assert.Equal((ErrorFacility.Transcoder, (int)TranscoderError.NoChain), (t.Error.Facility, t.Error.Code));
            }
            using (var info = new MediaInfo())
            {
                info.Inputs[0].File = Path.Combine(dir, "missing.wav");
                Assert.False(info.Open());
                Assert.False(string.IsNullOrEmpty(info.Error.Message));
                // FromMediaInfo returns null when the MediaInfo cannot open its input.
                Assert.Null(MediaSocket.FromMediaInfo(info));
            }
        }

        [Fact]
        public void Transcode_DemoModeStopsAtSixtySeconds()
        {
            // 90 s of audio is 90 × 16000 = 1440000 data bytes.
            string wav = WavFile(90 * 16000), outFile = Path.Combine(dir, "out.wav");
            using (var t = NewTranscoder(new MediaSocket { File = wav }, new MediaSocket { File = outFile }))
            {
                Assert.True(t.Open());
                // In demo mode Run fails once 60 s have been written, with an unlicensed error
                // that names the limit.
                Assert.False(t.Run());
                Assert.Equal((ErrorFacility.AVBlocks, (int)AVBlocksError.UnlicensedFeature), (t.Error.Facility, t.Error.Code));
                Assert.Contains("60 seconds", t.Error.Message);
            }
            byte[] input = File.ReadAllBytes(wav);
            // The output keeps the header and the first 60 s, which is the input minus its last 30
            // × 16000 = 480000 bytes.
            Assert.Equal(input.Take(input.Length - 30 * 16000), File.ReadAllBytes(outFile));
        }

        [Fact]
        public void Transcoder_PushPullAndEndOfStream()
        {
            // 3000 counting bytes, of which 1000 are pushed from a managed buffer and 2000 from an
            // unmanaged one.
            byte[] data = Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray();
            using var t = NewTranscoder(PinSocket(), new MediaSocket());
            // Opening with an empty output socket fills that socket's pin with LPCM from the input
            // pin.
            Assert.True(t.Open(), t.Error.Message);
            Assert.Equal(StreamType.LPCM, t.Outputs[0].Pins[0].StreamInfo.StreamType);

            var sample = new MediaSample { Buffer = new MediaBuffer(data.Take(1000).ToArray()) };
            Assert.True(t.Push(0, sample));
            Assert.Equal(0, sample.Buffer.DataSize);   // consumed

            // The unmanaged buffer is filled with bytes 1000 to 2999 of data.
            var unmanaged = new UnmanagedMediaBuffer(2000);
            unmanaged.Append(Marshal.UnsafeAddrOfPinnedArrayElement(data, 1000), 2000);
            Assert.True(t.PushUnmanaged(0, new MediaSample { UnmanagedBuffer = unmanaged }));
            unmanaged.Append(Marshal.UnsafeAddrOfPinnedArrayElement(data, 0), 10);   // filled again, but the next sample has no buffer
            // A sample with no unmanaged buffer is accepted and later comes out as an empty
            // sample.
            Assert.True(t.PushUnmanaged(0, new MediaSample()));
            Assert.True(t.EndOfStream(0));
            // After EndOfStream, a further push is refused.
            Assert.False(t.Push(0, new MediaSample { Buffer = new MediaBuffer(data) }));

            var first = new MediaSample();
            Assert.True(t.Pull(out int index, first));
            Assert.Equal(0, index);
            Assert.Equal(data.Take(1000), first.Buffer.Start);
            // 1000 bytes at 16000 bytes a second end at 0.0625 s.
            Assert.Equal(1000 / 16000.0, first.EndTime, 6);
            var second = new MediaSample();
            Assert.True(t.PullUnmanaged(out index, second));
            var pulled = new byte[second.UnmanagedBuffer.DataSize];
            Marshal.Copy(second.UnmanagedBuffer.DataPtr, pulled, 0, pulled.Length);
            Assert.Equal(data.Skip(1000), pulled);
            // The third output is the empty sample from the push that had no buffer.
            Assert.True(t.PullUnmanaged(out index, second));
            Assert.Equal(0, second.UnmanagedBuffer.DataSize);
            // All three outputs have been pulled, so Pull returns false.
            Assert.False(t.Pull(out index, new MediaSample()));
            Assert.True(t.Flush());
            t.Close();
        }

        [Fact]
        public void Transcoder_OnInputChange_GivesThePreviousInput()
        {
            using var t = NewTranscoder(PinSocket(), new MediaSocket());
            t.Inputs.Add(PinSocket());
            var changes = new List<int>();
            t.OnInputChange += (s, e) => changes.Add(e.InputIndex);
            Assert.True(t.Open(), t.Error.Message);
            // The pushes switch from input 0 to 1 and back; each switch reports the input that was
            // active before it, giving 0 then 1, and repeated pushes to the same input report
            // nothing.
            foreach (int input in new[] { 0, 0, 1, 1, 0 })
                Assert.True(t.Push(input, new MediaSample { Buffer = new MediaBuffer(new byte[] { 1, 2 }) }));
            Assert.Equal(new[] { 0, 1 }, changes);
        }

        [Fact]
        public void Transcoder_ParamsStreamInfosAndMetadataReachNative()
        {
            string wav = WavFile(), outFile = Path.Combine(dir, "out.wav");
            var video = new VideoStreamInfo { FrameWidth = 320, FrameHeight = 240, FrameRate = 25, ColorFormat = ColorFormat.BGR32, ScanType = ScanType.Progressive };
            var pin = new MediaPin { StreamInfo = new AudioStreamInfo { StreamType = StreamType.LPCM, Channels = 1, SampleRate = 8000, BitsPerSample = 16 } };
            // The pin carries int, double, string and stream-info params.
            pin.Params.Add(Param.HardwareEncoder, 1);
            pin.Params.Add(Param.Video.Overlay.BackgroundAlpha, 0.5);
            pin.Params.Add(Param.HardwareEncoderDevice, "SolteLin SimEncoder");
            pin.Params.Add(Param.Video.Overlay.ForegroundBufferFormat, video);
            // Besides the audio pin, the output gets video and data pins and metadata with a title
            // and a front-cover picture.
            var output = new MediaSocket { File = outFile, StreamType = StreamType.Wave, Metadata = new Metadata() };
            output.Pins.Add(pin);
            output.Pins.Add(new MediaPin { StreamInfo = video });
            output.Pins.Add(new MediaPin { StreamInfo = new DataStreamInfo { Bitrate = 64000, BitrateMode = BitrateMode.CBR } });
            output.Metadata.Attributes.Add(new MetaAttribute(Meta.Title, "Written"));
            output.Metadata.Pictures.Add(new MetaPicture { MimeType = MimeType.Png, PictureType = MetaPictureType.FrontCover, Description = "cover", Bytes = new byte[] { 1, 2, 3 } });

            using (var t = NewTranscoder(new MediaSocket { File = wav }, output))
            {
                Assert.True(t.Open(), t.Error.Message);
                var back = t.Outputs[0].Pins;
                // After Open the output pins read the params and stream infos back, with the int
                // param now returned as a long.
                Assert.Equal(1L, back[0].Params[Param.HardwareEncoder]);
                Assert.Equal(0.5, back[0].Params[Param.Video.Overlay.BackgroundAlpha]);
                Assert.Equal("SolteLin SimEncoder", back[0].Params[Param.HardwareEncoderDevice]);
                Assert.Equal(8000, ((AudioStreamInfo)back[0].StreamInfo).SampleRate);
                var v = Assert.IsType<VideoStreamInfo>(back[1].StreamInfo);
                Assert.Equal((320, 240, 25.0, ColorFormat.BGR32, ScanType.Progressive), (v.FrameWidth, v.FrameHeight, v.FrameRate, v.ColorFormat, v.ScanType));
                Assert.Equal((64000, BitrateMode.CBR), (back[2].StreamInfo.Bitrate, back[2].StreamInfo.BitrateMode));
                Assert.True(t.Run(), t.Error.Message);
                t.Close();
            }
            using var info = new MediaInfo();
            info.Inputs[0].File = outFile;
            Assert.True(info.Open());
            // Reading the written file back gives the title and cover that were set; Contains
            // allows other attributes alongside the title.
            Assert.Contains(info.Outputs[0].Metadata.Attributes, m => m.Name == Meta.Title && m.Value == "Written");
            MetaPicture cover = info.Outputs[0].Metadata.Pictures.Single();
            Assert.Equal((MimeType.Png, MetaPictureType.FrontCover, "cover"), (cover.MimeType, cover.PictureType, cover.Description));
            Assert.Equal(new byte[] { 1, 2, 3 }, cover.Bytes);
        }
    }
}
