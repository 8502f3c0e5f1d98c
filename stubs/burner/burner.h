// Stand-in for the SolteLin Burner engine (libSolteLinBurnerNative), not the engine itself:
// the core every Burner stand-in file uses. One generic refcounted object with a property bag,
// one-line export macros, and two simulated recorders whose discs are folders
// ($SOLTELIN_BURNER_ROOT/driveN, media profile in the one-line file `media` there, tracks as
// files with a text table of contents `toc`). Every *_release and *_error is exported by
// burner_core.cpp: do not define them again.
#pragma once
#include "common.h"
#include <map>
#include <mutex>
#include <string>
#include <vector>

namespace burner {

// ErrorFacility values and the error codes the core sets (the parts' own enums).
enum Facility { FacEngine = 1000, FacDevice = 1001, FacDeviceEnum = 1002, FacDiscLayout = 1003, FacDiscArchive = 1004,
    FacAudioCD = 1005, FacDataDisc = 1006, FacBlockDevice = 1007, FacDiscCopy = 1008, FacVideoDVD = 1009 };
enum : int32_t {
    EngineNotInitialized = 0x08000001, DeviceEnumInvalidIndex = 0x02000002,
    DeviceInvalidParameters = 0x01000001, DeviceInvalidDeviceHandle = 0x01000002, DeviceNoActiveSession = 0x0100000C,
    DeviceMediumNotPresent = 0x00023A00, DeviceIncompatibleMedium = 0x00023000, DeviceLbaOutOfRange = 0x00052100,
    DeviceEndOfUserArea = 0x00056300, DeviceMediumRemovalPrevented = 0x00055302, DeviceWriteProtected = 0x00072700,
};

// The generic native object: refcount (stub::RefObject), kind tag, ErrorInfo, copied callback
// holder, property bag (integers incl. bool/enum, doubles incl. DateTime, UTF-16 strings,
// retained child objects) and a list of retained items. Derive from it for more state.
struct Obj : stub::RefObject {
    const char* kind;
    stub::ErrorInfo error;
    std::vector<uint8_t> cb;                  // copy of the last setCallback holder, empty = none
    std::map<std::string, int64_t> ints;
    std::map<std::string, double> dbls;
    std::map<std::string, std::u16string> strs;
    std::map<std::string, Obj*> objs;         // each retained, released with the object
    std::vector<Obj*> items;                  // list items, each retained
    std::vector<int32_t> values;              // list of plain integers (index lists)
    explicit Obj(const char* k) : kind(k) {}
    ~Obj();
};
inline Obj* O(void* p) { return static_cast<Obj*>(p); }
Obj* make(const char* kind);                                      // new Obj with one reference
int64_t get_int(void* p, const char* key);                        // 0 when never set
void set_int(void* p, const char* key, int64_t v);
double get_dbl(void* p, const char* key);
void set_dbl(void* p, const char* key, double v);
const char16_t* get_str(void* p, const char* key);                // borrowed, "" when never set
void set_str(void* p, const char* key, const char16_t* s);        // copies; NULL gives ""
void set_str8(void* p, const char* key, const std::string& s);    // from UTF-8
std::string str8(void* p, const char* key);                       // the stored string as UTF-8
Obj* get_obj(void* p, const char* key);                           // borrowed child or NULL
void set_obj(void* p, const char* key, void* child);              // retains child, releases the old one
Obj* child(void* p, const char* key, const char* kind);           // child, created on first use
std::string path8(const char16_t* s);                             // UTF-16 argument -> UTF-8 path
void list_add(void* list, void* item);                            // retains; NULL ignored
void list_clear(void* list);
int32_t list_index_of(void* list, void* item);                    // -1 when absent
Obj* list_at(void* list, int64_t i);                              // borrowed or NULL when out of range

// Errors: fail() sets the object's ErrorInfo and returns false; ok() clears it and returns true.
bool fail(void* p, int32_t facility, int32_t code, const std::string& message);
bool ok(void* p);

// Callback holders are copied by value on setCallback; cbs<T>(p) is the copy or NULL.
void set_callback(void* p, const void* holder, size_t size);
template <class T> const T* cbs(void* p) { return O(p)->cb.size() == sizeof(T) ? reinterpret_cast<const T*>(O(p)->cb.data()) : nullptr; }

// Engine callback holder (NativeAPI.EngineCallbackC), fired by eject/load.
struct EngineCallback {
    void* context;
    void (*onDeviceChange)(const char16_t* path, int32_t index, int32_t arrival, void*);
    void (*onMediaChange)(const char16_t* path, int32_t index, int32_t arrival, void*);
};
// Device callback holder (NativeAPI.DeviceCallback_C).
struct DeviceCallback {
    void* context;
    int32_t (*onContinueReading)(void*);
    void (*onEraseProgress)(double, void*);
    void (*onFormatProgress)(double, void*);
    void (*onRead)(int32_t startLba, int32_t endLba, int32_t currentLba, uint32_t blocks, void*);
    void (*onWriteLeadIn)(uint32_t blocks, uint32_t allBlocks, void*);
    void (*onWriteLeadOut)(uint32_t blocks, uint32_t allBlocks, void*);
};

// NativeAPI.BufferDataContainerC: a buffer and its size in bytes.
struct BufferData { uint8_t* buffer; uint32_t bufferSizeInBytes; };

// A Device handle: one per createDevice, all onto the shared drive folder; engine is retained.
struct Device : Obj {
    int drive;
    Obj* engine;
    Device(int d, Obj* e) : Obj("Device"), drive(d), engine(stub::retain(e)) {}
    ~Device() { stub::ref_release(engine); }
};
// The drive index of a Device pointer, -1 for NULL.
inline int drive_of(void* device) { return device ? static_cast<Device*>(device)->drive : -1; }

// ---- simulated drives and discs -------------------------------------------------------------
const int DriveCount = 2;
// MediaProfile values used by the core.
enum : int32_t { NoCurrentProfile = 0, CdRw = 0x0A, DvdPlusRw = 0x1A, BdRe = 0x43 };

struct Track {
    int32_t session, number;
    bool audio;
    int32_t start, blocks, blockSize; // start LBA, length in blocks, 2048 data / 2352 audio
    bool closed;
};
// One drive's disc as its folder holds it. load_disc reads it, save_disc writes media + toc.
struct Disc {
    int drive = 0;
    std::string dir;                   // $SOLTELIN_BURNER_ROOT/driveN
    int32_t profile = NoCurrentProfile;// NoCurrentProfile: no disc loaded
    bool closed = false;               // finalized: nothing more can be appended
    bool formatted = false;
    bool sessionOpen = false;          // the last session takes further tracks
    std::vector<Track> tracks;
    bool present() const { return profile != NoCurrentProfile; }
    bool blank() const { return tracks.empty(); }
    bool rom() const { return profile == 0x08 || profile == 0x10 || profile == 0x40; } // CD-, DVD-, BD-ROM
};

std::recursive_mutex& drives_mutex();                        // lock around read-modify-write of a disc
std::string root_dir();                                      // $SOLTELIN_BURNER_ROOT or <temp>/soltelin-burner
std::string drive_dir(int drive);                            // created on demand
int drive_from_path(const std::string& path);                // -1 when the path names no drive
std::string disc_file(const Disc& d, const std::string& name); // a file in the drive folder
Disc load_disc(int drive);
void save_disc(const Disc& d);

// Media profile facts.
int32_t profile_from_name(const std::string& name);          // NoCurrentProfile when unknown
const char* profile_name(int32_t profile);
bool profile_cd(int32_t p);
bool profile_dvd(int32_t p);
bool profile_bd(int32_t p);
bool profile_rewritable(int32_t p);
bool profile_dual_layer(int32_t p);
int64_t profile_capacity(int32_t p);                         // in blocks, 0 without a disc

int32_t next_writable(const Disc& d);                        // LBA after the last track, 0 when blank
int64_t free_blocks(const Disc& d);                          // 0 when closed or absent
int32_t session_count(const Disc& d);
const Track* find_track(const Disc& d, int32_t number);      // NULL when absent
std::string track_file(const Disc& d, int32_t number);       // the track's data file

// Appends a track holding data (padded to whole blocks) at next_writable; starts a new session
// unless the last one is open; closeSession/closeDisc end them. Returns the track number,
// 0 on failure with the Device error set on errObj (not present, closed, out of space).
int32_t append_track(Disc& d, void* errObj, bool audio, const uint8_t* data, size_t size,
                     int32_t blockSize, bool closeSession, bool closeDisc);
bool read_track(const Disc& d, int32_t number, std::vector<uint8_t>& out);
// Reads blocks from lba on (within one track) into out; false when outside every track.
bool read_blocks(const Disc& d, int32_t lba, int32_t blocks, std::vector<uint8_t>& out, int32_t* blockSize = nullptr);
void erase_disc(Disc& d);                                    // removes tracks, closed and open flags
// eject(true) moves the disc into <dir>/ejected/N (no disc loaded); eject(false) loads a fresh
// blank disc of the last ejected profile (default DvdPlusRw) when none is loaded. Both fire the
// device's engine onMediaChange(path, index, arrival) when the media changed.
bool eject(Device* dev, bool out);

} // namespace burner

// One-line export rows. Cls_get / Cls_set read and write the property bag under key "get".
#define BURNER_INT(Cls, T, get, set) \
    STUB_EXPORT T Cls##_##get(void* p) { return T(burner::get_int(p, #get)); } \
    STUB_EXPORT void Cls##_##set(void* p, T v) { burner::set_int(p, #get, int64_t(v)); }
#define BURNER_INT_GET(Cls, T, get) STUB_EXPORT T Cls##_##get(void* p) { return T(burner::get_int(p, #get)); }
#define BURNER_DBL(Cls, get, set) \
    STUB_EXPORT double Cls##_##get(void* p) { return burner::get_dbl(p, #get); } \
    STUB_EXPORT void Cls##_##set(void* p, double v) { burner::set_dbl(p, #get, v); }
#define BURNER_DBL_GET(Cls, get) STUB_EXPORT double Cls##_##get(void* p) { return burner::get_dbl(p, #get); }
#define BURNER_STR(Cls, get, set) \
    STUB_EXPORT const char16_t* Cls##_##get(void* p) { return burner::get_str(p, #get); } \
    STUB_EXPORT void Cls##_##set(void* p, const char16_t* s) { burner::set_str(p, #get, s); }
#define BURNER_STR_GET(Cls, get) STUB_EXPORT const char16_t* Cls##_##get(void* p) { return burner::get_str(p, #get); }
// Borrowed child object; BURNER_OBJ_SUB creates it on first use so it is never NULL.
#define BURNER_OBJ_GET(Cls, get) STUB_EXPORT void* Cls##_##get(void* p) { return burner::get_obj(p, #get); }
#define BURNER_OBJ_SUB(Cls, get, kind) STUB_EXPORT void* Cls##_##get(void* p) { return burner::child(p, #get, kind); }
#define BURNER_OBJ(Cls, get, set) BURNER_OBJ_GET(Cls, get) \
    STUB_EXPORT void Cls##_##set(void* p, void* o) { burner::set_obj(p, #get, o); }
#define BURNER_SETCALLBACK(Cls, Holder) \
    STUB_EXPORT void Cls##_setCallback(void* p, const Holder* h) { burner::set_callback(p, h, h ? sizeof(Holder) : 0); }
// Object lists (items) and integer lists (values); pick the rows a list's managed class uses.
#define BURNER_LIST_COUNT(Cls) STUB_EXPORT int32_t Cls##_count(void* p) { return int32_t(burner::O(p)->items.size()); }
#define BURNER_LIST_AT(Cls, I) STUB_EXPORT void* Cls##_at(void* p, I i) { return burner::list_at(p, int64_t(i)); }
#define BURNER_LIST_ADD(Cls) STUB_EXPORT void Cls##_add(void* p, void* o) { burner::list_add(p, o); }
#define BURNER_LIST_CLEAR(Cls) STUB_EXPORT void Cls##_clear(void* p) { burner::list_clear(p); }
#define BURNER_LIST_INDEXOF(Cls) STUB_EXPORT int32_t Cls##_indexOf(void* p, void* o) { return burner::list_index_of(p, o); }
