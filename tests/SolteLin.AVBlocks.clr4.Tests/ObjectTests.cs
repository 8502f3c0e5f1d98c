/*
 * Checks the hardware device list against the static vendor switches in Library.Config, the buffer
 * size computed for each colour format, and how objects handed out or cloned by the library
 * behave. MediaInfo outputs are read-only: every setter and collection change tried here throws
 * NotSupportedException with the message kept in ImmutableMessage. Clone gives a copy that is
 * writable at every level, and edits to it do not reach the source. The same independence is
 * checked for pictures, managed sample buffers and unmanaged buffers, including the offset and
 * size an unmanaged buffer carries into its copy.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using SolteLin.AVBlocks;
using Xunit;

namespace SolteLin.AVBlocks.Tests
{
    // Hardware, video buffer sizes, immutable MediaInfo outputs and clones.
    public class ObjectTests
    {
        const string ImmutableMessage = "The object is immutable and cannot be changed.";   // ErrorMessage.ObjectImmutable

        /// <summary>
        /// Runs change and requires a NotSupportedException with exactly the immutability message,
        /// so a different failure of the same type does not pass.
        /// </summary>
        static void Immutable(Action change)
        {
            Assert.Equal(ImmutableMessage, Assert.Throws<NotSupportedException>(change).Message);
        }

        [Fact]
        public void Hardware_SimulatedEncoderFollowsItsVendorSwitch()
        {
            // The vendor switches live in static configuration shared by all tests, so the finally
            // block restores them even when an assertion fails.
            try
            {
                Library.Config.Hardware.Nvenc = false;
                Library.Config.Hardware.AmdOpenVideo = false;
                Library.Config.Hardware.AmdMft = false;
                Assert.False(Library.Config.Hardware.Nvenc || Library.Config.Hardware.AmdOpenVideo || Library.Config.Hardware.AmdMft);
                // With the other three switches off, only the remaining vendor can report devices;
                // Refresh with no argument lists one simulated device that has a single H.264
                // encoder.
                Assert.True(Library.Config.Hardware.IntelMedia);

                var hw = new Hardware();
                hw.Refresh();
                HwDevice device = hw.Devices.Single();
                Assert.Equal(("SolteLin SimEncoder", HwVendor.Intel, 1L), (device.Name, device.Vendor, device.ID));
                HwCodec codec = device.Codecs.Single();
                Assert.Equal(("SolteLin SimEncoder H.264", HwCodecType.H264Encoder, HwEngine.QuickSync, HwApi.IntelMedia),
                             (codec.Name, codec.Type, codec.Engine, codec.Api));
                // Refreshing for a vendor whose switch is off replaces the list with an empty one.
                hw.Refresh(HwVendor.Nvidia);
                Assert.Empty(hw.Devices);

                // Turning off the last switch empties the refresh even for the vendor that had the
                // device.
                Library.Config.Hardware.IntelMedia = false;
                hw.Refresh(HwVendor.Intel);
                Assert.Empty(hw.Devices);
            }
            finally
            {
                Library.Config.Hardware.ResetDefault();
            }
            // After ResetDefault the switches are on again, and a new Hardware finds the simulated
            // device.
            Assert.True(Library.Config.Hardware.IntelMedia && Library.Config.Hardware.Nvenc && Library.Config.Hardware.AmdMft);
            var again = new Hardware();
            again.Refresh(HwVendor.Intel);
            Assert.Single(again.Devices);
        }

        [Fact]
        public void MediaSample_VideoBufferSizeInBytes()
        {
            // YV12 uses 1.5 bytes a pixel (320 × 240 × 1.5 = 115200), YUY2 uses 2 (153600) and
            // BGR32 uses 4 (307200); an unknown format gives 0.
            Assert.Equal(320 * 240 * 3 / 2, MediaSample.VideoBufferSizeInBytes(320, 240, ColorFormat.YV12));
            Assert.Equal(320 * 240 * 2, MediaSample.VideoBufferSizeInBytes(320, 240, ColorFormat.YUY2));
            Assert.Equal(320 * 240 * 4, MediaSample.VideoBufferSizeInBytes(320, 240, ColorFormat.BGR32));
            Assert.Equal(0, MediaSample.VideoBufferSizeInBytes(320, 240, ColorFormat.Unknown));
        }

        [Fact]
        public void MediaInfoOutputs_AreImmutable_TheirClonesAreIndependent()
        {
            string wav = Path.Combine(Path.GetTempPath(), $"avb4-{Guid.NewGuid():N}.wav");
            // 1600 data bytes at 16000 bytes a second make 0.1 s of mono audio titled Tone.
            File.WriteAllBytes(wav, TranscodeTests.Wav(1600));
            using var info = new MediaInfo();
            info.Inputs[0].File = wav;
            Assert.True(info.Open());
            // The file is deleted right after Open, and the outputs keep the values already read
            // from it.
            File.Delete(wav);

            MediaSocket socket = info.Outputs[0];
            var pin = socket.Pins[0];
            var audio = (AudioStreamInfo)pin.StreamInfo;
            MetaAttribute title = socket.Metadata.Attributes[0];
            // Immutability holds at every level: socket, pin, stream info, metadata and attribute.
            Assert.True(socket.Immutable && pin.Immutable && audio.Immutable && socket.Metadata.Immutable && title.Immutable);
            Immutable(() => socket.File = "x");
            Immutable(() => socket.Pins.Add(new MediaPin()));
            Immutable(() => socket.Params.Add("A", 1));
            Immutable(() => pin.Connection = 1);
            Immutable(() => audio.Channels = 2);
            Immutable(() => audio.Duration = 1);
            Immutable(() => title.Value = "x");
            Immutable(() => socket.Metadata.Pictures.Add(new MetaPicture()));
            Immutable(() => info.Outputs.Clear());

            // Clone returns a copy that is writable at every level.
            var clone = (MediaSocket)socket.Clone();
            Assert.False(clone.Immutable || clone.Pins[0].Immutable || clone.Pins[0].StreamInfo.Immutable || clone.Metadata.Attributes[0].Immutable);
            clone.File = "copy.wav";
            ((AudioStreamInfo)clone.Pins[0].StreamInfo).Channels = 2;
            clone.Metadata.Attributes[0].Value = "Copy";
            clone.Params.Add("A", 1);
            // None of the edits to the clone reach the source, which keeps its path, one channel,
            // the Tone title and zero params.
            Assert.Equal((wav, 1, "Tone", 0), (socket.File, audio.Channels, title.Value, socket.Params.Count));
        }

        [Fact]
        public void Clones_OfPicturesSamplesAndBuffers_AreIndependent()
        {
            // Cloning a picture copies its byte array, so writing 9 into the copy leaves the
            // source at 1.
            var picture = new MetaPicture { MimeType = MimeType.Png, Bytes = new byte[] { 1, 2, 3 } };
            var pictureCopy = (MetaPicture)picture.Clone();
            pictureCopy.Bytes[0] = 9;
            Assert.Equal(1, picture.Bytes[0]);

            byte[] data = { 1, 2, 3, 4 };
            var unmanaged = new UnmanagedMediaBuffer(16);
            unmanaged.Append(Marshal.UnsafeAddrOfPinnedArrayElement(data, 0), data.Length);
            // Remove(1) drops the first of the 4 appended bytes, leaving offset 1 and size 3
            // within a capacity of 16, so the data begins at the byte 2.
            unmanaged.Remove(1);
            var sample = new MediaSample { Buffer = new MediaBuffer(8), UnmanagedBuffer = unmanaged, StartTime = 1 };
            sample.Buffer.Start[0] = 5;
            // Clone copies the managed buffer's bytes, so writing 6 into the copy leaves 5 in the
            // source.
            var copy = (MediaSample)sample.Clone();
            copy.Buffer.Start[0] = 6;
            Assert.Equal(5, sample.Buffer.Start[0]);

            Assert.NotSame(unmanaged, copy.UnmanagedBuffer);
            // The unmanaged copy is a separate buffer with the same offset, size and capacity.
            Assert.Equal((1, 3, 16), (copy.UnmanagedBuffer.DataOffset, copy.UnmanagedBuffer.DataSize, copy.UnmanagedBuffer.Capacity));
            Marshal.WriteByte(copy.UnmanagedBuffer.DataPtr, 7);
            copy.UnmanagedBuffer.Release();
            // Writing 7 into the copy and then releasing it leaves the source's first data byte at
            // 2 and its size at 3.
            Assert.Equal(2, Marshal.ReadByte(unmanaged.DataPtr));
            Assert.Equal(3, unmanaged.DataSize);
        }
    }
}
