// Stand-in for the SolteLin Burner engine (libSolteLinBurnerNative), not the engine itself:
// Engine and DeviceEnum entry points; they open handles onto the two simulated recorders.
#include "burner.h"

using namespace burner;

// A new Device handle onto drive `drive`, its identity stored in the property bag.
static Device* open_device(Obj* engine, int drive)
{
    Device* d = new Device(drive, engine);
    std::string n = std::to_string(drive);
    set_str8(d, "description", "SolteLin SimRecorder " + n);
    set_str8(d, "vendor", "SolteLin");
    set_str8(d, "productId", "SimRecorder");
    set_str8(d, "revision", "1.0");
    set_str8(d, "vendorSpecific", "simulated drive " + n);
    set_str8(d, "scsiAddress", "0:0:" + n + ":0");
    set_str8(d, "systemPath", drive_dir(drive));
    return d;
}

STUB_EXPORT void* CreateEngine() { return make("Engine"); }
STUB_EXPORT int32_t Engine_initialize(void* p) { set_int(p, "initialized", 1); return ok(p); }
STUB_EXPORT void Engine_shutdown(void* p) { set_int(p, "initialized", 0); }
BURNER_SETCALLBACK(Engine, EngineCallback)

STUB_EXPORT void* Engine_createDeviceEnumerator(void* p)
{
    if (!get_int(p, "initialized"))
        return fail(p, FacEngine, EngineNotInitialized, "the engine is not initialized"), nullptr;
    Obj* e = make("DeviceEnum");
    set_obj(e, "engine", p);
    ok(p);
    return e;
}

STUB_EXPORT void* Engine_createDeviceFromHandle(void* p, void* handle)
{
    intptr_t drive = intptr_t(handle) - 1;
    if (drive < 0 || drive >= DriveCount)
        return fail(p, FacDevice, DeviceInvalidDeviceHandle, "no simulated recorder has this handle"), nullptr;
    ok(p);
    Device* d = open_device(O(p), int(drive));
    set_str8(d, "systemPath", ""); // devices made from a handle have no device path
    return d;
}

STUB_EXPORT int32_t DeviceEnum_count(void* p) { return DriveCount; }
BURNER_STR(DeviceEnum, callerName, setCallerName)

STUB_EXPORT void* DeviceEnum_createDevice(void* p, int32_t index, int32_t exclusive)
{
    if (index < 0 || index >= DriveCount)
        return fail(p, FacDeviceEnum, DeviceEnumInvalidIndex, "device index " + std::to_string(index) + " is out of range"), nullptr;
    ok(p);
    Device* d = open_device(get_obj(p, "engine"), index);
    set_int(d, "exclusive", exclusive);
    return d;
}

STUB_EXPORT void* DeviceEnum_createDeviceFromSystemPath(void* p, const char16_t* path, int32_t exclusive)
{
    int drive = drive_from_path(path8(path));
    if (drive < 0)
        return fail(p, FacDeviceEnum, DeviceEnumInvalidIndex, "no simulated recorder at " + path8(path)), nullptr;
    return DeviceEnum_createDevice(p, drive, exclusive);
}
