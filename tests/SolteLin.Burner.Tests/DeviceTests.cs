/*
 * Tests the Device queries and controls against the simulated recorders. Each test gets a fresh
 * instance, so the constructor resets the drives, initializes an engine and creates the enumerator
 * that the tests open drives from; Dispose releases the enumerator before the engine. Media are
 * set with Drives.SetMedia or pre-recorded with Drives.WriteDisc before the device is opened, and
 * the tests check capacities, disc and track info, TOCs, speeds, locking and errors.
 */
using System;
using System.Linq;
using System.Text;
using Xunit;

namespace SolteLin.Burner.Tests
{
    public class DeviceTests : IDisposable
    {
        readonly Engine _engine = new Engine();
        readonly DeviceEnumerator _devices;

        public DeviceTests()
        {
            Drives.Reset();
            _engine.Initialize();
            _devices = _engine.CreateDeviceEnumerator();
        }

        public void Dispose()
        {
            _devices.Dispose();
            _engine.Dispose();
        }

        /// <summary>
        /// A session, audio-flag and zero-filled content tuple in the form Drives.WriteDisc takes.
        /// </summary>
        static (int, bool, byte[]) Track(int session, bool audio, int bytes) => (session, audio, new byte[bytes]);

        [Fact]
        public void IdentityAndFeatures()
        {
            using var d0 = _devices.CreateDevice(0);
            using var d1 = _devices.CreateDevice(1);
            Assert.Equal(("SolteLin", "SimRecorder"), (d0.Vendor, d0.ProductId));
            // The two drives share vendor and product strings but differ in address and
            // vendor-specific info.
            Assert.NotEqual(d0.ScsiAddress, d1.ScsiAddress);
            Assert.NotEqual(d0.VendorSpecificInfo, d1.VendorSpecificInfo);
            Assert.False(string.IsNullOrEmpty(d0.Revision));
            Assert.Equal('\0', d0.DriveLetter);
            Assert.True(d0.CDFeatures.CanWriteCDRW && d0.DVDFeatures.CanWriteDVDPlusRDL && d0.BDFeatures.CanWriteBDRE);
            Assert.Equal(new[] { 1, 2, 3 }, d0.BDFeatures.BDREWriteVersion.Select(v => v.MediaVersion));
            Assert.True(d0.InternalCacheCapacity > d0.InternalCacheUsedSpace);
        }

        [Theory]
        [InlineData(null, MediaProfile.DvdPlusRw, 2295104L, 2295104L)]
        [InlineData("CdR", MediaProfile.CdR, 359846L, 359846L)]
        [InlineData("DvdPlusRDL", MediaProfile.DvdPlusRDL, 4173824L, 2086912L)]
        [InlineData("BdRe", MediaProfile.BdRe, 12219392L, 12219392L)]
        public void MediaQueriesFollowTheMediaFile(string media, MediaProfile profile, long capacity, long layer)
        {
            if (media != null) Drives.SetMedia(0, media);
            using var d = _devices.CreateDevice(0);
            Assert.Equal(profile, d.MediaProfile);
            Assert.Equal((media == "CdR", media == "BdRe"), (d.MediaIsCD, d.MediaIsBD));
            Assert.Equal(!d.MediaIsCD && !d.MediaIsBD, d.MediaIsDVD);
            // Of these cases only the default DVD+RW and BD-RE are rewritable.
            Assert.Equal(media == null || media == "BdRe", d.MediaIsReWritable);
            Assert.Equal((capacity, capacity, layer), (d.MediaCapacity, d.MediaFreeSpace, d.MediaLayerCapacity));
            Assert.True(d.MediaIsBlank);
            Assert.False(d.MediaIsFormatted);
            Assert.Equal((MediaReady.Present, 0, 0), (d.MediaState, d.UnitReady, d.NewTrackStartAddress));
        }

        [Fact]
        public void MediaQueriesFollowWrittenTracks()
        {
            // 5000 bytes round up to 3 blocks and 100 bytes to 1, so 4 blocks are used.
            Drives.WriteDisc(0, "DvdPlusR", false, Track(1, false, 5000), Track(2, false, 100));
            using var d = _devices.CreateDevice(0);
            Assert.False(d.MediaIsBlank);
            Assert.Equal(2295104L - 4, d.MediaFreeSpace);
            Assert.Equal((4, 4), (d.NewTrackStartAddress, d.NewSessionStartAddress));
            // The new session start address can be set, and reads back what was set.
            d.NewSessionStartAddress = 100;
            Assert.Equal(100, d.NewSessionStartAddress);
        }

        [Fact]
        public void ReadsOnABlankDisc()
        {
            using var d = _devices.CreateDevice(0);
            var info = d.ReadDiscInfo();
            Assert.Equal((DiscStatus.Empty, SessionState.Empty, (short)0, true), (info.DiscStatus, info.SessionState, info.Sessions, info.Erasable));
            var track = d.ReadTrackInfoEx(1);
            Assert.True(track.IsBlank && track.IsNWAValid);
            // On a blank disc track 1 is the invisible track: writable from 0 with the whole
            // capacity free.
            Assert.Equal((0, 2295104), (track.NextWritableAddress, track.FreeBlocks));
            Assert.Empty(d.ReadToc().Tracks);
            Assert.Empty(d.ReadRawToc().Tracks);
            Assert.Equal(0, d.ReadSessionInfo().LastSession);

            // Track 2 does not exist on a blank disc, so the call returns null and sets
            // InvalidParameters in the device facility.
            Assert.Null(d.ReadTrackInfoEx(2));
            Assert.Equal((ErrorFacility.Device, (int)DeviceError.InvalidParameters), (d.Error.Facility, d.Error.Code));
            Assert.Null(d.ReadTocFromSession(1));
        }

        [Fact]
        public void ReadsOnADiscWithTracks()
        {
            // Session 1 holds 10 audio frames at LBA 0, session 2 holds 3 data blocks at LBA 10 to
            // 12.
            Drives.WriteDisc(0, "CdR", false, Track(1, true, 2352 * 10), Track(2, false, 2048 * 3));
            using var d = _devices.CreateDevice(0);
            var info = d.ReadDiscInfo();
            Assert.Equal((DiscStatus.Open, SessionState.Open, (short)1, (short)2, (short)2, false),
                (info.DiscStatus, info.SessionState, info.FirstTrack, info.LastTrack, info.Sessions, info.Erasable));

            var t1 = d.ReadTrackInfoEx(1);
            var t2 = d.ReadTrackInfoEx(2);
            Assert.Equal((true, 0, 10, (short)1), (t1.IsAudio, t1.Address, t1.TrackSize, t1.SessionNumber));
            Assert.Equal((true, 10, 12, (short)2), (t2.IsData, t2.Address, t2.LastRecordedAddress, t2.SessionNumber));
            // The next track would start right after the last recorded block, at 13.
            Assert.Equal(13, d.ReadTrackInfoEx(3).NextWritableAddress);

            var toc = d.ReadToc();
            Assert.Equal(((short)1, (short)2), (toc.FirstTrack, toc.LastTrack));
            Assert.Equal(new[] { 0, 10 }, toc.Tracks.Select(t => t.Address));
            var session2 = d.ReadTocFromSession(2);
            Assert.Equal(2, Assert.Single(session2.Tracks).TrackNumber);

            var raw = d.ReadRawToc();
            Assert.Equal(((short)1, (short)2), (raw.FirstSession, raw.LastSession));
            // MSF adds 150 frames to the LBA and counts 75 frames per second: 160 frames is 2
            // seconds and 10 frames.
            var leadOut = raw.Tracks.First(t => t.SessionNumber == 1 && t.Point == 0xA2); // LBA 10 + 150 = 00:02:10
            Assert.Equal(((byte)0, (byte)2, (byte)10), (leadOut.PMin, leadOut.PSec, leadOut.PFrame));
            // Each of the two sessions gives its one track entry plus the A0, A1 and A2 point
            // entries: 2 * 4 = 8.
            Assert.Equal(8, raw.Tracks.Count);

            var sessions = d.ReadSessionInfo();
            Assert.Equal(((short)2, (short)2, 10), (sessions.LastSession, sessions.FirstTrackInLastSession, sessions.LastSessionStartAddress));
        }

        [Fact]
        public void AClosedDiscHasNoFreeSpaceOrNextTrack()
        {
            Drives.WriteDisc(0, "DvdPlusR", true, Track(1, false, 2048));
            using var d = _devices.CreateDevice(0);
            Assert.Equal(DiscStatus.Closed, d.ReadDiscInfo().DiscStatus);
            // Closing the disc leaves no free space and no next writable track.
            Assert.Equal(0, d.MediaFreeSpace);
            Assert.Null(d.ReadTrackInfoEx(2));
        }

        [Theory]
        [InlineData("DvdPlusRw")]
        [InlineData("DvdMinusRwSeq")]
        [InlineData("BdRe")]
        public void MediaInfoHasThePartOfTheMedia(string media)
        {
            Drives.SetMedia(0, media);
            using var d = _devices.CreateDevice(0);
            var info = d.ReadMediaInfo();
            // Only the info block matching the media family is filled; the others are null or
            // empty.
            Assert.Equal(media == "DvdPlusRw" ? media : "", info.DVDInfo.PlusInfo?.MediaTypeID ?? "");
            Assert.Equal(media == "DvdMinusRwSeq" ? media : "", info.DVDInfo.MinusInfo?.ManufacturerID2 ?? "");
            Assert.Equal(media == "BdRe" ? media : "", info.BDInfo.MediaTypeID ?? "");
            if (media == "DvdMinusRwSeq")
                Assert.Equal("DvdMin", Encoding.ASCII.GetString(info.DVDInfo.MinusInfo.ManufacturerID3));
        }

        [Fact]
        public void SpeedsFollowTheMedia()
        {
            using var d = _devices.CreateDevice(0);
            // Speed limits on the default DVD+RW are 16x read and 8x write at 1385 KB per 1x.
            Assert.Equal((16 * 1385, 8 * 1385), (d.MaxReadSpeedKB, d.MaxWriteSpeedKB));
            var speeds = d.GetWriteSpeeds();
            Assert.Equal(new[] { 8 * 1385, 4 * 1385 }, speeds.Select(s => s.TransferRateKB));
            Assert.All(speeds, s => Assert.Equal(1385, s.TransferRate1xKB));

            // 6000 KB/s is not offered for writing, so it settles on 4x (5540), the fastest listed
            // speed below it; the read speed keeps the requested 5000.
            d.WriteSpeedKB = 6000;
            d.ReadSpeedKB = 5000;
            Assert.Equal((4 * 1385, 4 * 1385, 5000), (d.WriteSpeedKB, d.WriteTransferRate, d.ReadSpeedKB));
            // Reset returns both speeds to the media's maxima.
            Assert.True(d.Reset());
            Assert.Equal((8 * 1385, 16 * 1385), (d.WriteSpeedKB, d.ReadSpeedKB));

            Drives.SetMedia(0, "CdR");
            Assert.Equal(RotationControlType.CAV, d.GetWriteSpeeds()[0].RotationControl);
        }

        [Fact]
        public void ControlsLockEjectAndSettings()
        {
            using var d = _devices.CreateDevice(0);
            Assert.True(d.LockMedia(true));
            // With the media locked this eject call fails with MediumRemovalPrevented, while the
            // one-argument call that follows succeeds.
            Assert.False(d.Eject(true, false));
            Assert.Equal((int)DeviceError.MediumRemovalPrevented, d.Error.Code);
            Assert.True(d.Eject(true));
            Assert.Equal(MediaReady.NotPresent, d.MediaState);
            // Dismount fails while the tray is out; Refresh clears the error code, and after
            // loading the tray again Dismount succeeds.
            Assert.False(d.Dismount());
            d.Refresh();
            Assert.Equal(0, d.Error.Code);
            Assert.True(d.Eject(false));
            Assert.True(d.Dismount());

            d.Streaming = true;
            d.DVDWriteVerify = true;
            Assert.Equal((true, true, false), (d.Streaming, d.DVDWriteVerify, d.BDWriteVerify));
        }

        [Fact]
        public void QueriesWithoutADiscFail()
        {
            Drives.SetMedia(1, "NoCurrentProfile");
            using var d = _devices.CreateDevice(1);
            // Even a boolean query fails without a disc: it returns false and leaves
            // MediumNotPresent in the error, and UnitReady reports that same code.
            Assert.False(d.MediaIsBlank);
            Assert.Equal((ErrorFacility.Device, (int)DeviceError.MediumNotPresent), (d.Error.Facility, d.Error.Code));
            Assert.Null(d.ReadDiscInfo());
            Assert.Null(d.ReadToc());
            Assert.Empty(d.GetWriteSpeeds());
            Assert.Equal((MediaProfile.NoCurrentProfile, 0L, (int)DeviceError.MediumNotPresent), (d.MediaProfile, d.MediaCapacity, d.UnitReady));
        }
    }
}
