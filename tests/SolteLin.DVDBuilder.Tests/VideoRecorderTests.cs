/*
 * Drives the video recorder through a device plugin loaded from a file, with file system devices
 * backed by folders of a TempFolder and optical disc devices backed by folders named vr_disc_ plus
 * a drive letter or a handle under DiscRoot. A plugin creates devices, each device must be
 * initialized before use, and the recorder records one title per Start, Write and Stop to every
 * device in its Devices list at that moment. Titles appear as TITLE_nn.VOB files that the helpers
 * read back, and finalizing adds a VIDEO_TS.IFO listing them. Failures leave an error on the
 * recorder, plugin or device, each with its own facility.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using SolteLin.DVDBuilder.VR;
using Xunit;

namespace SolteLin.DVDBuilder.Tests
{
    public class VideoRecorderTests
    {
        /// <summary>
        /// The tests check and delete the folders that optical disc devices leave under this root;
        /// the environment variable moves it away from the temp folder.
        /// </summary>
        static readonly string DiscRoot = Environment.GetEnvironmentVariable("SOLTELIN_VR_DISC_ROOT") ?? Path.GetTempPath();

        static VRDevicePlugin Plugin(VideoRecorder recorder, TempFolder t)
        {
            // Loading is expected to succeed for this existing file, while a path with no file
            // behind it fails with an internal error.
            return recorder.LoadDevicePlugin(t.File("plugin.so", "device plugin"));
        }

        static VRDevice Device(VRDevicePlugin plugin, TempFolder t, string name)
        {
            // The folder behind the device is only named, not created; the device must be
            // initialized before a recorder can use it.
            VRDevice device = plugin.CreateFileSystemDevice(t.File(name));
            Assert.True(device.Initialize());
            return device;
        }

        static string[] Titles(string folder)
        {
            // With two-digit numbers the names sort in recording order, so the contents come back
            // oldest title first.
            return Directory.GetFiles(folder, "TITLE_*.VOB").OrderBy(f => f).Select(File.ReadAllText).ToArray();
        }

        static void Record(VideoRecorder recorder, string data)
        {
            // Each Start, Write, Stop cycle adds exactly one title to each listed device.
            Assert.True(recorder.Start());
            Assert.True(recorder.Write(System.Text.Encoding.ASCII.GetBytes(data)));
            Assert.True(recorder.Stop());
        }

        [Fact]
        public void Plugin_LoadAndTraceLog()
        {
            using (TempFolder t = new TempFolder())
            using (VideoRecorder recorder = new VideoRecorder())
            {
                Assert.Null(recorder.LoadDevicePlugin(t.File("none.so")));
                Assert.Equal((int)VideoRecorderError.InternalError, recorder.Error.Code);

                using (VRDevicePlugin plugin = Plugin(recorder, t))
                {
                    Assert.Equal(1, plugin.APIRevision);
                    string log = t.File("trace.log");
                    // Calls made while tracing is on are logged one per line, starting with the
                    // function name and, for initialize, ending with the device folder.
                    Assert.True(plugin.EnableTraceLog(log, false));
                    plugin.CreateFileSystemDevice(t.File("dev")).Initialize();
                    plugin.DisableTraceLog();
                    // This device is initialized after tracing is off, so no line may end with its
                    // folder.
                    plugin.CreateFileSystemDevice(t.File("dev2")).Initialize();
                    string[] lines = File.ReadAllLines(log);
                    Assert.Contains(lines, l => l.StartsWith("VRDevice_initialize") && l.EndsWith("dev"));
                    Assert.DoesNotContain(lines, l => l.EndsWith("dev2"));

                    // Enabling again with true on the same file is expected to make it longer than
                    // before, though no device call happens in between.
                    Assert.True(plugin.EnableTraceLog(log, true));
                    Assert.True(File.ReadAllLines(log).Length > lines.Length);
                    // A log in a folder that does not exist cannot be opened, and the plugin
                    // reports the operating system's error.
                    Assert.False(plugin.EnableTraceLog(t.File("no/such/folder.log"), false));
                    Assert.Equal(ErrorFacility.SystemPosix, plugin.Error.Facility);
                }
            }
        }

        [Fact]
        public void Devices_ConfigAndMedia()
        {
            // A random handle of at least 1000 gives each run its own disc folder name.
            IntPtr handle = new IntPtr(new Random().Next(1000, int.MaxValue));
            string letterDisc = Path.Combine(DiscRoot, "vr_disc_S"), handleDisc = Path.Combine(DiscRoot, "vr_disc_" + handle);
            // The finally block runs before the using blocks dispose the plugin, recorder and temp
            // folder, and removes the disc folders that live outside the temp folder.
            using (TempFolder t = new TempFolder())
            using (VideoRecorder recorder = new VideoRecorder())
            using (VRDevicePlugin plugin = Plugin(recorder, t))
            try
            {
                VRDevice fs = plugin.CreateFileSystemDevice(t.File("fs"));
                Assert.Equal(VRDeviceType.FileSystem, fs.Type);
                Assert.Equal(t.File("fs"), ((FileSystemDeviceConfig)fs.Config).Folder);
                // Erasing before Initialize fails with the device's not-initialized code.
                Assert.False(fs.EraseMedia());
                Assert.Equal((int)VRDeviceError.NotInitialized, fs.Error.Code);
                Assert.True(fs.Initialize());
                Assert.True(fs.MediaIsReWritable);
                Assert.True(fs.MediaFreeSpace > 0);
                Assert.True(fs.NotifyOSFileSystemChanged());
                Assert.True(fs.MediaIsBlank);
                // Blankness follows the folder's contents: a title file put there by hand makes
                // the media not blank, and EraseMedia clears it again.
                t.File("fs/TITLE_01.VOB", "title");
                Assert.False(fs.MediaIsBlank);
                Assert.True(fs.EraseMedia());
                Assert.True(fs.MediaIsBlank);

                // Removing a leftover folder first means its existence afterwards proves
                // Initialize created it.
                if (Directory.Exists(letterDisc))
                    Directory.Delete(letterDisc, true);
                VRDevice byLetter = plugin.CreateOpticalDiscDevice('S', true);
                Assert.Equal(VRDeviceType.OpticalDisc, byLetter.Type);
                OpticalDiscDeviceConfig config = (OpticalDiscDeviceConfig)byLetter.Config;
                Assert.Equal('S', config.DriveLetter);
                // The config object from the device can be changed before Initialize and reads
                // back the new label.
                config.VolumeLabel = "MY_DVD";
                Assert.Equal("MY_DVD", config.VolumeLabel);
                Assert.True(byLetter.Initialize());
                Assert.True(Directory.Exists(letterDisc));
                // A fresh disc reports a fixed 4,700,000,000 bytes free.
                Assert.Equal(4700000000L, byLetter.MediaFreeSpace);

                VRDevice byHandle = plugin.CreateOpticalDiscDevice(handle);
                Assert.Equal(handle, ((OpticalDiscDeviceConfig)byHandle.Config).DeviceHandle);
                Assert.True(byHandle.Initialize());
                Assert.True(Directory.Exists(handleDisc));

                // The plugin refuses this request with null and its own NotSupported code, leaving
                // the error on the plugin rather than on a device.
                Assert.Null(plugin.CreateOpticalDiscDevice('1', false));
                Assert.Equal((int)VRDevicePluginError.NotSupported, plugin.Error.Code);
                Assert.Equal(ErrorFacility.VRDevicePlugin, plugin.Error.Facility);
            }
            finally
            {
                Directory.Delete(letterDisc, true);
                Directory.Delete(handleDisc, true);
            }
        }

        [Fact]
        public void Devices_ListChangesRecordingTargets()
        {
            using (TempFolder t = new TempFolder())
            using (VideoRecorder recorder = new VideoRecorder())
            using (VRDevicePlugin plugin = Plugin(recorder, t))
            {
                // Trace of the list: "one" goes to [a, b]; inserting c in front and removing a
                // gives [c, b] for "two"; RemoveAt(0) drops c, so "three" reaches only b.
                VRDevice a = Device(plugin, t, "a"), b = Device(plugin, t, "b"), c = Device(plugin, t, "c");
                recorder.Devices.Add(a);
                recorder.Devices.Add(b);
                Record(recorder, "one");
                recorder.Devices.Insert(0, c);
                recorder.Devices.Remove(a);
                Record(recorder, "two");
                recorder.Devices.RemoveAt(0);
                Record(recorder, "three");

                Assert.Equal(new[] { "one" }, Titles(t.File("a")));
                Assert.Equal(new[] { "one", "two", "three" }, Titles(t.File("b")));
                Assert.Equal(new[] { "two" }, Titles(t.File("c")));
                recorder.Devices.Clear();
                // With no devices listed, Start fails before anything is recorded.
                Assert.False(recorder.Start());
                Assert.Equal((int)VideoRecorderError.DeviceNotSet, recorder.Error.Code);
            }
        }

        [Fact]
        public void Record_WritesTitleToEveryDevice()
        {
            using (TempFolder t = new TempFolder())
            using (VideoRecorder recorder = new VideoRecorder())
            using (VRDevicePlugin plugin = Plugin(recorder, t))
            {
                recorder.Devices.Add(Device(plugin, t, "a"));
                recorder.Devices.Add(Device(plugin, t, "b"));
                recorder.AllowMuxBufferUnderflow = true;
                Assert.True(recorder.AllowMuxBufferUnderflow);

                Assert.True(recorder.PrepareMedia());
                Assert.True(recorder.Start());
                Assert.True(recorder.Write(System.Text.Encoding.ASCII.GetBytes("managed ")));
                IntPtr data = Marshal.StringToHGlobalAnsi("unmanaged");
                // Writes 9 bytes, the length of "unmanaged", into the same title after "managed ";
                // the memory is freed right after, so Write must be finished with it when it
                // returns.
                Assert.True(recorder.Write(data, 9));
                Marshal.FreeHGlobal(data);
                Assert.True(recorder.Stop());
                Assert.True(recorder.AverageBitrate > 0);

                // StartAsync begins a second title that Write and Stop handle just like one begun
                // with Start.
                Assert.True(recorder.StartAsync());
                Assert.True(recorder.Write(new byte[] { 0x41 }));
                Assert.True(recorder.Stop());
                Assert.Equal(new[] { "managed unmanaged", "A" }, Titles(t.File("a")));
                Assert.Equal(new[] { "managed unmanaged", "A" }, Titles(t.File("b")));
            }
        }

        [Fact]
        public void Finalize_PerDevice()
        {
            using (TempFolder t = new TempFolder())
            using (VideoRecorder recorder = new VideoRecorder())
            using (VRDevicePlugin plugin = Plugin(recorder, t))
            {
                recorder.Devices.Add(Device(plugin, t, "a"));
                Assert.True(recorder.IsFinalizeSupported);
                Record(recorder, "title");
                // Recording a title does not finalize the media; FinalizeMedia then writes a
                // VIDEO_TS.IFO naming the title's VOB.
                Assert.False(recorder.IsFinalized);
                Assert.True(recorder.FinalizeMedia());
                Assert.True(recorder.IsFinalized);
                Assert.Contains("TITLE_01.VOB", File.ReadAllText(t.File("a/VIDEO_TS.IFO")));

                recorder.Devices.Add(Device(plugin, t, "b"));
                // The recorder-wide flag turns false once an unfinalized device joins, while the
                // per-device query still reports each device by its index.
                Assert.False(recorder.IsFinalized);
                Assert.True(recorder.GetIsFinalized(0));
                Assert.False(recorder.GetIsFinalized(1));
            }
        }

        [Fact]
        public void MediaQueries_FreeSpaceAndTitles()
        {
            IntPtr handle = new IntPtr(new Random().Next(1000, int.MaxValue));
            using (TempFolder t = new TempFolder())
            using (VideoRecorder recorder = new VideoRecorder())
            using (VRDevicePlugin plugin = Plugin(recorder, t))
            try
            {
                VRDevice disc = plugin.CreateOpticalDiscDevice(handle);
                Assert.True(disc.Initialize());
                recorder.Devices.Add(disc);
                // Two titles of 750000 and 1500000 bytes; their durations are expected to be 1.0
                // and 2.0, and free space drops by their sum, 2250000.
                foreach (int size in new[] { 750000, 1500000 })
                {
                    Assert.True(recorder.Start());
                    Assert.True(recorder.Write(new byte[size]));
                    Assert.True(recorder.Stop());
                }

                IList<Title> titles = recorder.GetTitles(0);
                Assert.Empty(recorder.GetTitles(1));   // no second device: the first device's titles stay
                Assert.Equal(new[] { 1.0, 2.0 }, titles.Select(title => title.Duration));
                Assert.Equal(4700000000L - 2250000, recorder.GetMediaFreeSpace(0));
                // With a single device the recorder-wide free space equals that device's.
                Assert.Equal(4700000000L - 2250000, recorder.MediaFreeSpace);
            }
            finally
            {
                Directory.Delete(Path.Combine(DiscRoot, "vr_disc_" + handle), true);
            }
        }

        [Fact]
        public void Errors_StateDeviceAndIndex()
        {
            using (TempFolder t = new TempFolder())
            using (VideoRecorder recorder = new VideoRecorder())
            using (VRDevicePlugin plugin = Plugin(recorder, t))
            {
                VRDevice device = plugin.CreateFileSystemDevice(t.File("a"));
                recorder.Devices.Add(device);
                // The device is listed but not initialized, so Start fails with a recorder-level
                // device error, while the device's own code is read through GetDeviceError.
                Assert.False(recorder.Start());
                Assert.Equal((int)VideoRecorderError.DeviceError, recorder.Error.Code);
                Assert.Equal(ErrorFacility.VideoRecorder, recorder.Error.Facility);
                Assert.Equal((int)VRDeviceError.NotInitialized, recorder.GetDeviceError(0).Code);
                Assert.Equal(ErrorFacility.VRDevice, device.Error.Facility);

                Assert.True(device.Initialize());
                // Write before Start fails even though the device is now initialized.
                Assert.False(recorder.Write(new byte[1]));
                Assert.Equal((int)VideoRecorderError.RecordingNotStarted, recorder.Error.Code);
                Assert.True(recorder.Start());
                // A second Start while recording is refused.
                Assert.False(recorder.Start());
                Assert.Equal((int)VideoRecorderError.RecordingAlreadyStarted, recorder.Error.Code);
                Assert.True(recorder.Stop());

                // Index 1 is past the only device; bad indexes give false, an empty list, zero
                // free space or a null error, and the first two leave the invalid index code.
                Assert.False(recorder.GetIsFinalized(1));
                Assert.Equal((int)VideoRecorderError.InvalidDeviceIndex, recorder.Error.Code);
                Assert.Empty(recorder.GetTitles(-1));
                Assert.Equal((int)VideoRecorderError.InvalidDeviceIndex, recorder.Error.Code);
                Assert.Equal(0, recorder.GetMediaFreeSpace(5));
                Assert.Null(recorder.GetDeviceError(5));
            }
        }
    }
}
