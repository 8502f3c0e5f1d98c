using System.Collections.Generic;
using Xunit;

namespace SolteLin.Burner.Tests
{
    public class EngineTests
    {
        [Fact]
        public void EngineInitializesAndEnumeratesTheRecorders()
        {
            Drives.Reset();
            using var engine = new Engine();
            Assert.True(engine.Initialize());
            using var devices = engine.CreateDeviceEnumerator();
            Assert.Equal(2, devices.Count);
            devices.CallerName = "Burner tests";
            Assert.Equal("Burner tests", devices.CallerName);

            using var first = devices.CreateDevice(0);
            using var second = devices.CreateDevice(1, true);
            Assert.Contains("SolteLin SimRecorder", first.Description);
            Assert.Equal(Drives.Dir(1), second.SystemPath);

            using var byPath = devices.CreateDeviceFromSystemPath(Drives.Dir(1));
            using var byHandle = engine.CreateDeviceFromHandle(second.Handle);
            Assert.Equal(second.Description, byPath.Description);
            Assert.Equal(second.Description, byHandle.Description);
            Assert.NotEqual(first.Handle, second.Handle);
        }

        [Fact]
        public void EjectAndLoadRaiseMediaChange()
        {
            Drives.Reset();
            using var engine = new Engine();
            engine.Initialize();
            using var devices = engine.CreateDeviceEnumerator();
            using var device = devices.CreateDevice(1);
            var events = new List<EngineMediaChangeEventArgs>();
            engine.OnMediaChange += (s, e) => events.Add(e);

            Assert.True(device.Eject(true));
            Assert.False(device.MediaIsBlank);
            Assert.True(device.Eject(false));
            Assert.True(device.MediaIsBlank);

            Assert.Equal(2, events.Count);
            Assert.Equal((Drives.Dir(1), 1, false), (events[0].DevicePath, events[0].DeviceIndex, events[0].Arrival));
            Assert.True(events[1].Arrival);
        }

        [Fact]
        public void EnumerationErrorsCarryTheirCodes()
        {
            Drives.Reset();
            using var engine = new Engine();
            engine.Initialize();
            engine.Shutdown();
            Assert.Null(engine.CreateDeviceEnumerator());
            Assert.Equal((int)EngineError.NotInitialized, engine.Error.Code);
            Assert.Equal(ErrorFacility.Engine, engine.Error.Facility);

            engine.Initialize();
            using var devices = engine.CreateDeviceEnumerator();
            Assert.Null(devices.CreateDevice(2));
            Assert.Equal((int)DeviceEnumError.InvalidIndex, devices.Error.Code);
            Assert.Equal(ErrorFacility.DeviceEnumerator, devices.Error.Facility);
            Assert.Null(devices.CreateDeviceFromSystemPath(Drives.Root));
            Assert.Null(engine.CreateDeviceFromHandle(System.IntPtr.Zero));
            Assert.Equal((int)DeviceError.InvalidDeviceHandle, engine.Error.Code);
        }
    }
}
