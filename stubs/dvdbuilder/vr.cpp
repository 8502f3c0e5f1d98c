// Stand-in for the SolteLin DVDBuilder native engine (libSolteLinDVDBuilderNative): not the engine.
// Video Recorder on simulated devices: a file-system device is its folder, an optical disc device the
// folder vr_disc_<letter or handle> under $SOLTELIN_VR_DISC_ROOT (default: the temp folder) with a
// 4.7 GB capacity. Each recording is written unchanged to a new TITLE_nn.VOB there; finalizing writes a
// text VIDEO_TS.IFO listing the titles. A title lasts its size at a nominal 6 Mbit/s.
#include "common.h"
#include <algorithm>
#include <cctype>
#include <cerrno>
#include <chrono>
#include <cstdio>
#include <cstdlib>
#include <cstring>
#include <filesystem>

using namespace stub;
namespace fs = std::filesystem;

namespace {

enum { FacilityPosix = 4, FacilityVideoRecorder = 500, FacilityVRDevicePlugin = 501, FacilityVRDevice = 502 };
enum { InternalError = 1, RecordingNotStarted = 0x902, RecordingAlreadyStarted = 0x903, DeviceError = 0x90E,
       DeviceNotSet = 0x90F, InvalidDeviceIndex = 0x911 };
enum { NotSupported = 0x701 };
enum { FileSystemError = 0x803, NotInitialized = 0x804, OutOfFreeSpace = 0x805 };
enum { FileSystemDevice = 1, OpticalDiscDevice = 2 };
const int64_t OpticalDiscCapacity = 4700000000LL;
const double NominalBitrate = 6000000.0;

struct VRDevicePlugin : RefObject {
    FILE* traceLog = nullptr;
    ErrorInfo error;
    ~VRDevicePlugin() { if (traceLog) fclose(traceLog); }
    void trace(const std::string& line)
    {
        if (traceLog) { fprintf(traceLog, "%s\n", line.c_str()); fflush(traceLog); }
    }
};

struct DeviceConfig {
    std::u16string folder, volumeLabel;
    int8_t driveLetter = 0;
    void* handle = nullptr;
};

struct VRDevice : RefObject {
    VRDevicePlugin* plugin;
    int32_t type;
    fs::path folder;
    bool exclusiveAccess = false, initialized = false;
    DeviceConfig config;
    ErrorInfo error;
    VRDevice(VRDevicePlugin* p, int32_t t, const fs::path& f) : plugin(retain(p)), type(t), folder(f) {}
    ~VRDevice() { ref_release(plugin); }
    void trace(const char* call)
    {
        plugin->trace(std::string(call) + " " + folder.string());
        error.clear();
    }
    bool fail(int32_t code, const std::string& message)
    {
        error.set(FacilityVRDevice, code, message + ": " + folder.string());
        return false;
    }
};

struct Title { double duration; };
struct TitleEnum { std::vector<Title> items; };

struct VRDeviceList {
    std::vector<VRDevice*> items;
    void clear() { for (VRDevice* d : items) ref_release(d); items.clear(); }
};

struct VideoRecorder : RefObject {
    VRDeviceList devices;
    std::vector<std::pair<VRDevice*, FILE*>> recording;
    bool started = false, allowMuxBufferUnderflow = false;
    int64_t bytes = 0;
    std::chrono::steady_clock::time_point startTime, stopTime;
    TitleEnum titles;
    ErrorInfo error;
    ~VideoRecorder() { close_titles(); devices.clear(); }
    void close_titles()
    {
        for (auto& r : recording) { fclose(r.second); ref_release(r.first); }
        recording.clear();
    }
    bool fail(int32_t code, const std::string& message)
    {
        error.set(FacilityVideoRecorder, code, message);
        return false;
    }
};

std::vector<fs::path> title_files(const fs::path& folder)
{
    std::vector<fs::path> out;
    std::error_code ec;
    for (fs::directory_iterator it(folder, ec), end; !ec && it != end; it.increment(ec)) {
        std::string name = it->path().filename().string();
        if (name.rfind("TITLE_", 0) == 0 && name.size() > 10 && name.substr(name.size() - 4) == ".VOB")
            out.push_back(it->path());
    }
    std::sort(out.begin(), out.end());
    return out;
}

int64_t free_space(VRDevice* d)
{
    std::error_code ec;
    if (d->type == FileSystemDevice) {
        fs::space_info s = fs::space(d->folder, ec);
        if (ec) { d->fail(FileSystemError, ec.message()); return 0; }
        return int64_t(s.available);
    }
    int64_t used = 0;
    for (fs::directory_iterator it(d->folder, ec), end; !ec && it != end; it.increment(ec))
        if (it->is_regular_file()) used += int64_t(it->file_size());
    return std::max<int64_t>(0, OpticalDiscCapacity - used);
}

VRDevice* device_at(VideoRecorder* r, int32_t index)
{
    if (index >= 0 && size_t(index) < r->devices.items.size()) return r->devices.items[index];
    r->fail(InvalidDeviceIndex, "invalid device index " + std::to_string(index));
    return nullptr;
}

// every device in the list must be initialized
bool check_devices(VideoRecorder* r)
{
    r->error.clear();
    if (r->devices.items.empty()) return r->fail(DeviceNotSet, "no device is set");
    for (size_t i = 0; i < r->devices.items.size(); ++i) {
        VRDevice* d = r->devices.items[i];
        if (!d->initialized) {
            d->fail(NotInitialized, "device is not initialized");
            return r->fail(DeviceError, "device " + std::to_string(i) + " is not initialized");
        }
    }
    return true;
}

bool start(VideoRecorder* r)
{
    if (r->started) return r->fail(RecordingAlreadyStarted, "recording already started");
    if (!check_devices(r)) return false;
    for (size_t i = 0; i < r->devices.items.size(); ++i) {
        VRDevice* d = r->devices.items[i];
        char name[32];
        snprintf(name, sizeof name, "TITLE_%02d.VOB", int(title_files(d->folder).size() + 1));
        FILE* f = fopen((d->folder / name).c_str(), "wb");
        if (!f) {
            d->fail(FileSystemError, strerror(errno));
            r->close_titles();
            return r->fail(DeviceError, "device " + std::to_string(i) + " cannot write a title");
        }
        r->recording.emplace_back(retain(d), f);
    }
    r->started = true;
    r->bytes = 0;
    r->startTime = std::chrono::steady_clock::now();
    return true;
}

bool write(VideoRecorder* r, const uint8_t* data, int32_t size)
{
    r->error.clear();
    if (!r->started) return r->fail(RecordingNotStarted, "recording not started");
    for (auto& rec : r->recording) {
        VRDevice* d = rec.first;
        if (d->type == OpticalDiscDevice && free_space(d) < size) {
            d->fail(OutOfFreeSpace, "the disc is full");
            return r->fail(DeviceError, "a device is out of free space");
        }
        if (fwrite(data, 1, size, rec.second) != size_t(size)) {
            d->fail(FileSystemError, strerror(errno));
            return r->fail(DeviceError, "a device failed to write");
        }
        fflush(rec.second);
    }
    r->bytes += size;
    return true;
}

bool finalize(VideoRecorder* r)
{
    if (r->started) return r->fail(RecordingAlreadyStarted, "recording in progress");
    if (!check_devices(r)) return false;
    for (VRDevice* d : r->devices.items) {
        std::string listing = "SolteLin Video Recorder stand-in, DEMO BUILD\n";
        for (const fs::path& t : title_files(d->folder))
            listing += t.filename().string() + "\t" + std::to_string(fs::file_size(t)) + "\n";
        if (!write_file((d->folder / "VIDEO_TS.IFO").string(), listing.data(), listing.size())) {
            d->fail(FileSystemError, "cannot write VIDEO_TS.IFO");
            return r->fail(DeviceError, "a device cannot be finalized");
        }
    }
    return true;
}

bool is_finalized(VRDevice* d) { return fs::exists(d->folder / "VIDEO_TS.IFO"); }

VRDevice* new_device(VRDevicePlugin* p, int32_t type, const fs::path& folder)
{
    p->error.clear();
    VRDevice* d = new VRDevice(p, type, folder);
    d->trace(type == FileSystemDevice ? "VRDevicePlugin_createFileSystemDevice" : "VRDevicePlugin_createOpticalDiscDevice");
    return d;
}

VRDevice* optical_disc_device(VRDevicePlugin* p, const std::string& name)
{
    const char* root = getenv("SOLTELIN_VR_DISC_ROOT");
    return new_device(p, OpticalDiscDevice, (root && *root ? fs::path(root) : fs::temp_directory_path()) / ("vr_disc_" + name));
}

VRDevice* not_supported(VRDevicePlugin* p, const std::string& message)
{
    p->trace("VRDevicePlugin: " + message);
    p->error.set(FacilityVRDevicePlugin, NotSupported, message);
    return nullptr;
}

} // namespace

STUB_EXPORT VideoRecorder* dvdb_create_video_recorder() { return new VideoRecorder; }
STUB_EXPORT int32_t VideoRecorder_start(VideoRecorder* r) { return start(r); }
STUB_EXPORT int32_t VideoRecorder_startAsync(VideoRecorder* r) { return start(r); }
STUB_EXPORT int32_t VideoRecorder_prepareMedia(VideoRecorder* r)
{
    if (r->started) return r->fail(RecordingAlreadyStarted, "recording already started");
    return check_devices(r);
}
STUB_EXPORT int32_t VideoRecorder_stop(VideoRecorder* r)
{
    r->error.clear();
    if (!r->started) return r->fail(RecordingNotStarted, "recording not started");
    r->close_titles();
    r->started = false;
    r->stopTime = std::chrono::steady_clock::now();
    return true;
}
STUB_EXPORT int32_t VideoRecorder_write(VideoRecorder* r, const uint8_t* data, int32_t size) { return write(r, data, size); }
STUB_EXPORT VRDeviceList* VideoRecorder_devices(VideoRecorder* r) { return &r->devices; }
STUB_EXPORT void VRDeviceList_clear(VRDeviceList* l) { l->clear(); }
STUB_EXPORT void VRDeviceList_add(VRDeviceList* l, VRDevice* d)
{
    if (d) l->items.push_back(retain(d));
}
STUB_EXPORT const ErrorInfo* VideoRecorder_error(VideoRecorder* r) { return &r->error; }
STUB_EXPORT VRDevicePlugin* VideoRecorder_loadDevicePlugin(VideoRecorder* r, const char16_t* path)
{
    r->error.clear();
    std::string file = to_utf8(u16(path));
    std::error_code ec;
    if (!fs::is_regular_file(file, ec)) {
        r->fail(InternalError, "cannot load the device plugin " + file);
        return nullptr;
    }
    return new VRDevicePlugin;
}
STUB_EXPORT int32_t VideoRecorder_finalizeMedia(VideoRecorder* r) { return finalize(r); }
STUB_EXPORT int32_t VideoRecorder_finalizeSupported(VideoRecorder*) { return true; }
STUB_EXPORT int32_t VideoRecorder_finalized(VideoRecorder* r)
{
    r->error.clear();
    if (r->devices.items.empty()) return r->fail(DeviceNotSet, "no device is set");
    return std::all_of(r->devices.items.begin(), r->devices.items.end(), is_finalized);
}
STUB_EXPORT int32_t VideoRecorder_finalized2(VideoRecorder* r, int32_t index)
{
    r->error.clear();
    VRDevice* d = device_at(r, index);
    return d && is_finalized(d);
}
STUB_EXPORT int64_t VideoRecorder_mediaFreeSpace(VideoRecorder* r)
{
    r->error.clear();
    if (r->devices.items.empty()) return r->fail(DeviceNotSet, "no device is set");
    int64_t space = INT64_MAX;
    for (VRDevice* d : r->devices.items) space = std::min(space, free_space(d));
    return space;
}
STUB_EXPORT int64_t VideoRecorder_mediaFreeSpace2(VideoRecorder* r, int32_t index)
{
    r->error.clear();
    VRDevice* d = device_at(r, index);
    return d ? free_space(d) : 0;
}
STUB_EXPORT int32_t VideoRecorder_averageBitrate(VideoRecorder* r)
{
    auto end = r->started ? std::chrono::steady_clock::now() : r->stopTime;
    double seconds = std::chrono::duration<double>(end - r->startTime).count();
    return seconds > 0 ? int32_t(std::min(r->bytes * 8 / seconds, double(INT32_MAX))) : 0;
}
STUB_EXPORT TitleEnum* VideoRecorder_titles(VideoRecorder* r, int32_t index)
{
    r->error.clear();
    VRDevice* d = device_at(r, index);
    if (!d) return nullptr;
    r->titles.items.clear();
    for (const fs::path& t : title_files(d->folder))
        r->titles.items.push_back(Title{ fs::file_size(t) * 8 / NominalBitrate });
    return &r->titles;
}
STUB_EXPORT int32_t TitleEnum_count(TitleEnum* t) { return int32_t(t->items.size()); }
STUB_EXPORT Title* TitleEnum_item(TitleEnum* t, int32_t i) { return i >= 0 && size_t(i) < t->items.size() ? &t->items[i] : nullptr; }
STUB_EXPORT double Title_duration(Title* t) { return t->duration; }
STUB_EXPORT const ErrorInfo* VideoRecorder_deviceError(VideoRecorder* r, int32_t index)
{
    VRDevice* d = device_at(r, index);
    return d ? &d->error : nullptr;
}
STUB_EXPORT int32_t VideoRecorder_allowMuxBufferUnderflow(VideoRecorder* r) { return r->allowMuxBufferUnderflow; }
STUB_EXPORT void VideoRecorder_setAllowMuxBufferUnderflow(VideoRecorder* r, int32_t allow) { r->allowMuxBufferUnderflow = allow; }

STUB_EXPORT VRDevice* VRDevicePlugin_createOpticalDiscDevice(VRDevicePlugin* p, int8_t letter, int32_t exclusiveAccess)
{
    if (!isalpha((unsigned char)letter)) return not_supported(p, "not a drive letter: " + std::to_string(letter));
    VRDevice* d = optical_disc_device(p, std::string(1, char(letter)));
    d->config.driveLetter = letter;
    d->exclusiveAccess = exclusiveAccess;
    return d;
}
STUB_EXPORT VRDevice* VRDevicePlugin_createOpticalDiscDevice2(VRDevicePlugin* p, void* handle)
{
    if (!handle) return not_supported(p, "no device handle");
    VRDevice* d = optical_disc_device(p, std::to_string(uintptr_t(handle)));
    d->config.handle = handle;
    return d;
}
STUB_EXPORT VRDevice* VRDevicePlugin_createFileSystemDevice(VRDevicePlugin* p, const char16_t* folder)
{
    if (u16(folder).empty()) return not_supported(p, "no folder");
    VRDevice* d = new_device(p, FileSystemDevice, fs::u8path(to_utf8(u16(folder))));
    d->config.folder = u16(folder);
    return d;
}
STUB_EXPORT int32_t VRDevicePlugin_apiRevision(VRDevicePlugin* p)
{
    p->trace("VRDevicePlugin_apiRevision");
    return 1;
}
STUB_EXPORT int32_t VRDevicePlugin_enableTraceLog(VRDevicePlugin* p, const char16_t* file, int32_t useExistingFile)
{
    p->error.clear();
    if (p->traceLog) fclose(p->traceLog);
    p->traceLog = fopen(to_utf8(u16(file)).c_str(), useExistingFile ? "a" : "w");
    if (!p->traceLog) {
        p->error.set(FacilityPosix, errno, std::string("cannot open the trace log: ") + strerror(errno));
        return false;
    }
    p->trace("VRDevicePlugin_enableTraceLog");
    return true;
}
STUB_EXPORT void VRDevicePlugin_disableTraceLog(VRDevicePlugin* p)
{
    p->trace("VRDevicePlugin_disableTraceLog");
    if (p->traceLog) fclose(p->traceLog);
    p->traceLog = nullptr;
}
STUB_EXPORT const ErrorInfo* VRDevicePlugin_error(VRDevicePlugin* p) { return &p->error; }

STUB_EXPORT int64_t VRDevice_mediaFreeSpace(VRDevice* d)
{
    d->trace("VRDevice_mediaFreeSpace");
    return free_space(d);
}
STUB_EXPORT void* VRDevice_config(VRDevice* d) { return &d->config; }
STUB_EXPORT int32_t VRDevice_type(VRDevice* d) { return d->type; }
STUB_EXPORT int32_t VRDevice_initialize(VRDevice* d)
{
    d->trace("VRDevice_initialize");
    std::error_code ec;
    fs::create_directories(d->folder, ec);
    if (ec) return d->fail(FileSystemError, ec.message());
    return d->initialized = true;
}
STUB_EXPORT const ErrorInfo* VRDevice_error(VRDevice* d) { return &d->error; }
STUB_EXPORT int32_t VRDevice_mediaIsReWritable(VRDevice* d)
{
    d->trace("VRDevice_mediaIsReWritable");
    return true;
}
STUB_EXPORT int32_t VRDevice_mediaIsBlank(VRDevice* d)
{
    d->trace("VRDevice_mediaIsBlank");
    return title_files(d->folder).empty();
}
STUB_EXPORT int32_t VRDevice_eraseMedia(VRDevice* d)
{
    d->trace("VRDevice_eraseMedia");
    if (!d->initialized) return d->fail(NotInitialized, "device is not initialized");
    std::error_code ec;
    for (const fs::path& t : title_files(d->folder)) fs::remove(t, ec);
    fs::remove(d->folder / "VIDEO_TS.IFO", ec);
    return true;
}
STUB_EXPORT int32_t VRDevice_notifyOSFileSystemChanged(VRDevice* d)
{
    d->trace("VRDevice_notifyOSFileSystemChanged");
    if (!d->initialized) return d->fail(NotInitialized, "device is not initialized");
    return true;
}

STUB_EXPORT const char16_t* FileSystemDeviceConfig_folder(DeviceConfig* c) { return c->folder.c_str(); }
STUB_EXPORT int8_t OpticalDiscDeviceConfig_driveLetter(DeviceConfig* c) { return c->driveLetter; }
STUB_EXPORT const char16_t* OpticalDiscDeviceConfig_volumeLabel(DeviceConfig* c) { return c->volumeLabel.c_str(); }
STUB_EXPORT void OpticalDiscDeviceConfig_setVolumeLabel(DeviceConfig* c, const char16_t* label) { c->volumeLabel = u16(label); }
STUB_EXPORT void* OpticalDiscDeviceConfig_deviceHandle(DeviceConfig* c) { return c->handle; }
