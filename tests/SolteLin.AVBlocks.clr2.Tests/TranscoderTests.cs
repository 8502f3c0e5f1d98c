using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;

namespace SolteLin.AVBlocks.Tests
{
    public class TranscoderTests
    {
        /// <summary>
        /// Demo mode lets the tests run without a license.
        /// </summary>
        static Transcoder Make(MediaSocket input, MediaSocket output)
        {
            Transcoder t = new Transcoder { AllowDemoMode = true };
            t.Inputs.Add(input);
            t.Outputs.Add(output);
            return t;
        }

        // a push/pull socket with one LPCM pin
        static MediaSocket PinSocket()
        {
            MediaSocket s = new MediaSocket();
            // One 8-bit channel at 1000 Hz is 1 byte per frame and 1000 bytes per second. Sample
            // times below follow from this, e.g. 3 bytes last 0.003 s.
            s.Pins.Add(new MediaPin { StreamInfo = new AudioStreamInfo { StreamType = StreamType.LPCM, Channels = 1, SampleRate = 1000, BitsPerSample = 8, BytesPerFrame = 1 } });
            return s;
        }

        [Fact]
        public void FileToFileWithPresetCopiesDataAndReportsProgress()
        {
            using (TempFolder tmp = new TempFolder())
            {
                // 200000 bytes at 8000 × 2 × 2 = 32000 B/s is 6.25 s, which is the TotalTime
                // expected in progress events.
                byte[] wav = Wav.Make(2, 8000, 200000);
                MediaSocket output = MediaSocket.FromPreset(Preset.Audio.AudioCD.WAV);
                output.File = tmp.File("out.wav");
                List<double> progress = new List<double>();
                List<TranscoderStatus> status = new List<TranscoderStatus>();
                using (Transcoder t = Make(new MediaSocket { File = tmp.File("in.wav", wav) }, output))
                {
                    t.OnProgress += (s, e) => { progress.Add(e.CurrentTime); Assert.Equal(6.25, e.TotalTime, 6); };
                    t.OnStatus += (s, e) => status.Add(e.Status);
                    Assert.True(t.Open());
                    Assert.Equal(StreamType.LPCM, Assert.Single(t.Inputs[0].Pins).StreamInfo.StreamType);
                    Assert.True(t.Run());
                    t.Close();
                }
                // The written file must equal the input byte for byte.
                Assert.Equal(wav, File.ReadAllBytes(output.File));
                Assert.True(progress.Count > 1);
                // Progress times never go backwards, and the last one reaches the total.
                Assert.Equal(progress.OrderBy(p => p), progress);
                Assert.Equal(6.25, progress.Last(), 6);
                // Exactly one status event, Completed, is raised.
                Assert.Equal(new[] { TranscoderStatus.Completed }, status);
            }
        }

        [Fact]
        public void StreamToStreamCopiesData()
        {
            byte[] data = Encoding.ASCII.GetBytes("plain bytes, no format");
            MemoryStream output = new MemoryStream();
            using (Transcoder t = Make(new MediaSocket { Stream = new MemoryStream(data) }, new MediaSocket { Stream = output }))
            {
                Assert.True(t.Open());
                Assert.True(t.Run());
                t.Close();
            }
            Assert.Equal(data, output.ToArray());
        }

        [Fact]
        public void ContinueFalseStopsRun()
        {
            using (TempFolder tmp = new TempFolder())
            using (Transcoder t = Make(new MediaSocket { File = tmp.File("in.wav", Wav.Make(1, 8000, 1000)) }, new MediaSocket { File = tmp.File("out.wav") }))
            {
                // Refusing on the first query stops the run with an "interrupted" Codec error.
                t.OnContinue += (s, e) => e.Continue = false;
                Assert.True(t.Open());
                Assert.False(t.Run());
                Assert.Equal(new object[] { ErrorFacility.Codec, (int)CodecError.Failed }, new object[] { t.Error.Facility, t.Error.Code });
                Assert.Contains("interrupted", t.Error.Message);
            }
        }

        [Fact]
        public void DemoModeStopsAtSixtySeconds()
        {
            using (TempFolder tmp = new TempFolder())
            {
                // Mono 16-bit at 1000 Hz is 2000 bytes per second, so 180000 bytes are 90 s.
                byte[] wav = Wav.Make(1, 1000, 90 * 2000);   // 90 seconds of 2000 bytes
                using (Transcoder t = Make(new MediaSocket { File = tmp.File("in.wav", wav) }, new MediaSocket { File = tmp.File("out.wav") }))
                {
                    Assert.True(t.Open());
                    Assert.False(t.Run());
                    Assert.Equal(new object[] { ErrorFacility.AVBlocks, (int)AVBlocksError.UnlicensedFeature }, new object[] { t.Error.Facility, t.Error.Code });
                    Assert.Contains("60 seconds", t.Error.Message);
                }
                // Output is the header plus the first 60 s of data, i.e. the input minus the last
                // 30 × 2000 bytes.
                Assert.Equal(wav.Take(wav.Length - 30 * 2000), File.ReadAllBytes(tmp.File("out.wav")));
            }
            using (Transcoder t = Make(PinSocket(), new MediaSocket()))
            {
                Assert.True(t.Open());
                // 59.9 s is still accepted, while a sample starting at exactly 60 s is refused.
                Assert.True(t.Push(0, new MediaSample { Buffer = new MediaBuffer(new byte[] { 1 }), StartTime = 59.9 }));
                Assert.False(t.Push(0, new MediaSample { Buffer = new MediaBuffer(new byte[] { 2 }), StartTime = 60 }));
                Assert.Equal((int)AVBlocksError.UnlicensedFeature, t.Error.Code);
            }
        }

        [Fact]
        public void OpenFailsUnlicensedMissingInputNoOutput()
        {
            using (TempFolder tmp = new TempFolder())
            {
                string input = tmp.File("in.wav", Wav.Make(1, 8000, 100));
                using (Transcoder t = Make(new MediaSocket { File = input }, new MediaSocket { File = tmp.File("out.wav") }))
                {
                    // Switched off after Make but before Open, so the unlicensed check applies to
                    // Open.
                    t.AllowDemoMode = false;
                    Assert.False(t.Open());
                    Assert.Equal(ErrorFacility.AVBlocks, t.Error.Facility);
                    Assert.Equal((int)AVBlocksError.UnlicensedFeature, t.Error.Code);
                    // A failed Open must not create the output file.
                    Assert.False(File.Exists(tmp.File("out.wav")));
                }
                using (Transcoder t = Make(new MediaSocket { File = tmp.File("missing.wav") }, new MediaSocket { File = tmp.File("out.wav") }))
                {
                    Assert.False(t.Open());
                    Assert.Equal(new object[] { ErrorFacility.Codec, (int)CodecError.StreamOpen, tmp.File("missing.wav") },
                        new object[] { t.Error.Facility, t.Error.Code, t.Error.Hint });
                }
                // With inputs but no outputs there is no chain to build.
                using (Transcoder t = new Transcoder { AllowDemoMode = true })
                {
                    t.Inputs.Add(new MediaSocket { File = input });
                    Assert.False(t.Open());
                    Assert.Equal(ErrorFacility.Transcoder, t.Error.Facility);
                    Assert.Equal((int)TranscoderError.NoChain, t.Error.Code);
                }
            }
        }

        [Fact]
        public void PushedSamplesArePulledInOrder()
        {
            using (Transcoder t = Make(PinSocket(), new MediaSocket()))
            {
                TranscoderStatus? status = null;
                t.OnStatus += (sender, e) => status = e.Status;
                Assert.True(t.Open());
                Assert.True(t.Push(0, new MediaSample { Buffer = new MediaBuffer(new byte[] { 1, 2, 3 }) }));
                // DataSize claims 5 but the array holds 2. Only the 2 real bytes come out at the
                // second Pull.
                MediaBuffer tail = new MediaBuffer(new byte[] { 4, 5 }) { DataSize = 5 };   // past the bytes: not taken
                Assert.True(t.Push(0, new MediaSample { Buffer = tail, StartTime = 7 }));
                Assert.True(t.Stop(0));
                // Push after Stop fails because that input has ended.
                Assert.False(t.Push(0, new MediaSample { Buffer = new MediaBuffer(new byte[] { 6 }) }));   // the input has ended
                Assert.True(t.Flush());
                Assert.Equal(TranscoderStatus.Completed, status);
                int index;
                MediaSample s = new MediaSample();
                Assert.True(t.Pull(out index, s));
                // The first sample starts at 0 and ends at 0.003: 3 bytes at 1000 bytes per
                // second.
                Assert.Equal(new object[] { 0, 0.0, 0.003 }, new object[] { index, s.StartTime, s.EndTime });
                Assert.Equal(new byte[] { 1, 2, 3 }, s.Buffer.Bytes);
                Assert.True(t.Pull(out index, s));
                Assert.Equal(new byte[] { 4, 5 }, s.Buffer.Bytes);
                Assert.Equal(7.0, s.StartTime);
                // Once the queue is drained, Pull fails with a Codec error.
                Assert.False(t.Pull(out index, s));
                Assert.Equal(ErrorFacility.Codec, t.Error.Facility);
            }
        }

        [Fact]
        public void PushToUnknownStreamFails()
        {
            using (Transcoder t = Make(PinSocket(), new MediaSocket()))
            {
                Assert.True(t.Open());
                // The input socket has a single pin, so index 3 does not exist.
                Assert.False(t.Push(3, new MediaSample { Buffer = new MediaBuffer(new byte[] { 1 }) }));
                Assert.Equal(ErrorFacility.Codec, t.Error.Facility);
                Assert.Equal((int)CodecError.InvalidParams, t.Error.Code);
                Assert.False(string.IsNullOrEmpty(t.Error.Hint));
                int index;
                // Before any push, Pull reports InputNeeded. After the null end-of-stream push it
                // reports EOS.
                Assert.False(t.Pull(out index, new MediaSample()));
                Assert.Equal((int)TranscoderError.InputNeeded, t.Error.Code);
                Assert.True(t.Push(0, null));   // end of stream: nothing more will come
                Assert.False(t.Pull(out index, new MediaSample()));
                Assert.Equal((int)CodecError.EOS, t.Error.Code);
            }
        }

        [Fact]
        public void UnmanagedBuffersArePushedAndPulled()
        {
            using (Transcoder t = Make(PinSocket(), new MediaSocket()))
            using (UnmanagedMediaBuffer buffer = new UnmanagedMediaBuffer(16))
            {
                Assert.True(t.Open());
                Marshal.Copy(new byte[] { 9, 8, 7 }, 0, buffer.BufPtr, 3);
                Assert.True(buffer.SetData(0, 3));
                Assert.True(t.PushUnmanaged(0, new MediaSample { UnmanagedBuffer = buffer }));
                // The pushed data is taken from the buffer, leaving DataSize 0.
                Assert.Equal(0, buffer.DataSize);
                Assert.True(buffer.SetData(0, 3));   // filled again, but the next sample has no buffer
                // A sample without a buffer still goes through and comes back empty.
                Assert.True(t.PushUnmanaged(0, new MediaSample()));
                MediaSample s = new MediaSample();
                int index;
                Assert.True(t.PullUnmanaged(out index, s));
                byte[] got = new byte[s.UnmanagedBuffer.DataSize];
                Marshal.Copy(s.UnmanagedBuffer.DataPtr, got, 0, got.Length);
                Assert.Equal(new byte[] { 9, 8, 7 }, got);
                Assert.True(t.PullUnmanaged(out index, s));
                Assert.Equal(0, s.UnmanagedBuffer.DataSize);
                // The caller releases the pulled unmanaged buffer.
                s.UnmanagedBuffer.Release();
            }
        }

        [Fact]
        public void UnmanagedMediaBufferManagesItsSpace()
        {
            using (UnmanagedMediaBuffer b = new UnmanagedMediaBuffer())
            {
                Assert.True(b.Alloc(10, false));
                byte[] data = { 1, 2, 3, 4, 5, 6 };
                GCHandle h = GCHandle.Alloc(data, GCHandleType.Pinned);
                try
                {
                    Assert.True(b.Append(h.AddrOfPinnedObject(), 6));
                    b.Remove(2);
                    // Alloc 10, append 6, remove 2 gives offset 2 and size 4. Linear free space is
                    // 10 − 2 − 4 = 4, and total free space is 10 − 4 = 6.
                    Assert.Equal(new[] { 2, 4, 10, 4, 6 }, new[] { b.DataOffset, b.DataSize, b.Capacity, b.FreeLinearSpace, b.FreeSpace });
                    b.Normalize();
                    // Normalize moves the data to the start, so the first byte is now data[2] = 3.
                    Assert.Equal(3, Marshal.ReadByte(b.BufPtr));
                    Assert.Equal(b.BufPtr, b.DataPtr);
                    Assert.True(b.Append(h.AddrOfPinnedObject(), 6));
                    // 4 + 6 = 10 fills the capacity exactly.
                    Assert.Equal(10, b.DataSize);
                    // Offset 5 plus size 20 exceeds capacity 10.
                    Assert.False(b.SetData(5, 20));
                    b.Clear();
                    Assert.Equal(0, b.DataSize);

                    // The buffer now points at the pinned array. The handle must stay pinned until
                    // Detach, which is why the finally comes after it.
                    Assert.True(b.Attach(h.AddrOfPinnedObject(), 6, true));
                    Assert.True(b.External);
                    Assert.Equal(6, b.DataSize);
                    Assert.False(b.Append(h.AddrOfPinnedObject(), 1));  // external memory does not grow
                    Assert.Equal(h.AddrOfPinnedObject(), b.Detach());
                    Assert.False(b.External);
                    Assert.True(b.Alloc(4, true));
                    b.Free();
                    Assert.Equal(0, b.Capacity);
                }
                finally { h.Free(); }
                b.Release();
                // After Release every property access throws ObjectDisposedException.
                Assert.Throws<ObjectDisposedException>(() => b.DataSize);
            }
        }

        [Fact]
        public void PinParamsAndStreamInfosReachNativeAndComeBack()
        {
            MediaSocket output = new MediaSocket();
            output.Pins.Add(new MediaPin { StreamInfo = new VideoStreamInfo { StreamType = StreamType.H264, FrameWidth = 640, FrameHeight = 360, FrameRate = 25, ScanType = ScanType.Progressive } });
            output.Pins.Add(new MediaPin { StreamInfo = new DataStreamInfo { Bitrate = 64000, BitrateMode = BitrateMode.CBR } });
            output.Pins[0].Params.Add(Param.Video.Resize.InterpolationMethod, InterpolationMethod.Lanczos);
            output.Pins[0].Params.Add("QUALITY", 0.5);
            output.Pins[0].Params.Add("NAME", "x");
            using (Transcoder t = Make(PinSocket(), output))
            {
                Assert.True(t.Open());
                VideoStreamInfo v = (VideoStreamInfo)output.Pins[0].StreamInfo;
                Assert.Equal(new object[] { StreamType.H264, 640, 360, 25.0, ScanType.Progressive },
                    new object[] { v.StreamType, v.FrameWidth, v.FrameHeight, v.FrameRate, v.ScanType });
                Assert.Equal(new object[] { 64000, BitrateMode.CBR }, new object[] { output.Pins[1].StreamInfo.Bitrate, output.Pins[1].StreamInfo.BitrateMode });
                IDictionary<string, object> p = output.Pins[0].Params;
                // An enum parameter returns from native as a long, not as the enum type.
                Assert.Equal((long)InterpolationMethod.Lanczos, p[Param.Video.Resize.InterpolationMethod]);   // came back through native as Int
                Assert.Equal(new object[] { 0.5, "x" }, new[] { p["QUALITY"], p["NAME"] });
            }
        }

        [Fact]
        public void OutputMetadataIsWrittenAndReadBack()
        {
            using (TempFolder tmp = new TempFolder())
            {
                MediaSocket output = new MediaSocket { File = tmp.File("out.wav"), Metadata = new Metadata() };
                output.Metadata.Attributes.Add(new MetaAttribute(Meta.Title, "Title 1"));
                output.Metadata.Attributes.Add(new MetaAttribute(Meta.LeadArtist, "Artist"));
                output.Metadata.Pictures.Add(new MetaPicture { MimeType = MimeType.Png, PictureType = MetaPictureType.FrontCover, Description = "cover", Bytes = new byte[] { 1, 2, 3 } });
                using (Transcoder t = Make(new MediaSocket { File = tmp.File("in.wav", Wav.Make(1, 8000, 1600)) }, output))
                {
                    Assert.True(t.Open());
                    Assert.True(t.Run());
                    t.Close();
                }
                using (MediaInfo info = new MediaInfo { InputFile = output.File })
                {
                    Assert.True(info.Load());
                    // 1600 bytes at 8000 Hz mono 16-bit (16000 B/s) is 0.1 s.
                    Assert.Equal(0.1, info.Streams[0].Duration, 6);
                    // Attributes come back in the order they were added.
                    Assert.Equal(new[] { "Title=Title 1", "LeadArtist=Artist" }, info.Metadata.Attributes.Select(a => a.Name + "=" + a.Value));
                    MetaPicture pic = Assert.Single(info.Metadata.Pictures);
                    Assert.Equal(new object[] { MimeType.Png, MetaPictureType.FrontCover, "cover" }, new object[] { pic.MimeType, pic.PictureType, pic.Description });
                    Assert.Equal(new byte[] { 1, 2, 3 }, pic.Bytes);
                }
            }
        }
    }
}
