// Stand-in for the SolteLin Burner engine (libSolteLinBurnerNative), not the engine itself:
// the shared core (generic objects, errors, the simulated drives and their discs), the ErrorInfo
// getters and every *_release / *_error entry point.
#include "burner.h"
#include <cstdlib>
#include <filesystem>
#include <fstream>
#include <sstream>

namespace fs = std::filesystem;

namespace burner {

Obj::~Obj()
{
    for (auto& c : objs) stub::ref_release(c.second);
    for (Obj* i : items) stub::ref_release(i);
}

Obj* make(const char* kind) { return new Obj(kind); }

int64_t get_int(void* p, const char* key)
{
    auto it = O(p)->ints.find(key);
    return it == O(p)->ints.end() ? 0 : it->second;
}
void set_int(void* p, const char* key, int64_t v) { O(p)->ints[key] = v; }

double get_dbl(void* p, const char* key)
{
    auto it = O(p)->dbls.find(key);
    return it == O(p)->dbls.end() ? 0 : it->second;
}
void set_dbl(void* p, const char* key, double v) { O(p)->dbls[key] = v; }

const char16_t* get_str(void* p, const char* key)
{
    auto it = O(p)->strs.find(key);
    return it == O(p)->strs.end() ? u"" : it->second.c_str();
}
void set_str(void* p, const char* key, const char16_t* s) { O(p)->strs[key] = stub::u16(s); }
void set_str8(void* p, const char* key, const std::string& s) { O(p)->strs[key] = stub::from_utf8(s); }
std::string str8(void* p, const char* key) { return stub::to_utf8(get_str(p, key)); }

Obj* get_obj(void* p, const char* key)
{
    auto it = O(p)->objs.find(key);
    return it == O(p)->objs.end() ? nullptr : it->second;
}

void set_obj(void* p, const char* key, void* c)
{
    Obj*& slot = O(p)->objs[key];
    Obj* old = slot;
    slot = stub::retain(O(c));
    stub::ref_release(old);
}

Obj* child(void* p, const char* key, const char* kind)
{
    Obj*& slot = O(p)->objs[key];
    if (!slot) slot = make(kind);
    return slot;
}

std::string path8(const char16_t* s) { return stub::to_utf8(stub::u16(s)); }

void list_add(void* list, void* item)
{
    if (item) O(list)->items.push_back(stub::retain(O(item)));
}

void list_clear(void* list)
{
    for (Obj* i : O(list)->items) stub::ref_release(i);
    O(list)->items.clear();
}

int32_t list_index_of(void* list, void* item)
{
    auto& v = O(list)->items;
    for (size_t i = 0; i < v.size(); ++i)
        if (v[i] == item) return int32_t(i);
    return -1;
}

Obj* list_at(void* list, int64_t i)
{
    auto& v = O(list)->items;
    return i >= 0 && i < int64_t(v.size()) ? v[i] : nullptr;
}

bool fail(void* p, int32_t facility, int32_t code, const std::string& message)
{
    O(p)->error.set(facility, code, message);
    return false;
}

bool ok(void* p)
{
    O(p)->error.clear();
    return true;
}

void set_callback(void* p, const void* holder, size_t size)
{
    auto b = static_cast<const uint8_t*>(holder);
    O(p)->cb.assign(b, b + (holder ? size : 0));
}

// ---- simulated drives ------------------------------------------------------------------------

std::recursive_mutex& drives_mutex()
{
    static std::recursive_mutex m;
    return m;
}

std::string root_dir()
{
    const char* env = getenv("SOLTELIN_BURNER_ROOT");
    return env && *env ? std::string(env) : (fs::temp_directory_path() / "soltelin-burner").string();
}

std::string drive_dir(int drive)
{
    fs::path dir = fs::path(root_dir()) / ("drive" + std::to_string(drive));
    std::error_code ec;
    fs::create_directories(dir, ec);
    return dir.string();
}

int drive_from_path(const std::string& path)
{
    fs::path p = fs::path(path).lexically_normal();
    if (!p.has_filename()) p = p.parent_path();
    for (int i = 0; i < DriveCount; ++i)
        if (p == fs::path(drive_dir(i)).lexically_normal()) return i;
    return -1;
}

std::string disc_file(const Disc& d, const std::string& name) { return (fs::path(d.dir) / name).string(); }

static const struct { const char* name; int32_t value; int64_t capacity; } profiles[] = {
    {"NoCurrentProfile", 0x00, 0}, {"CdRom", 0x08, 359846}, {"CdR", 0x09, 359846}, {"CdRw", 0x0A, 359846},
    {"DvdRom", 0x10, 2295104}, {"DvdMinusRSeq", 0x11, 2295104}, {"DvdRam", 0x12, 2295104},
    {"DvdMinusRwRo", 0x13, 2295104}, {"DvdMinusRwSeq", 0x14, 2295104}, {"DvdMinusRDLSeq", 0x15, 4173824},
    {"DvdMinusRDLJump", 0x16, 4173824}, {"DvdPlusRw", 0x1A, 2295104}, {"DvdPlusR", 0x1B, 2295104},
    {"DvdPlusRwDL", 0x2A, 4173824}, {"DvdPlusRDL", 0x2B, 4173824}, {"BdRom", 0x40, 12219392},
    {"BdRSrm", 0x41, 12219392}, {"BdRSrmPow", 0xF001, 12219392}, {"BdRRrm", 0x42, 12219392}, {"BdRe", 0x43, 12219392},
};

int32_t profile_from_name(const std::string& name)
{
    for (auto& p : profiles)
        if (name == p.name) return p.value;
    return NoCurrentProfile;
}

const char* profile_name(int32_t profile)
{
    for (auto& p : profiles)
        if (profile == p.value) return p.name;
    return "NoCurrentProfile";
}

bool profile_cd(int32_t p) { return p >= 0x08 && p <= 0x0A; }
bool profile_dvd(int32_t p) { return p >= 0x10 && p <= 0x2B; }
bool profile_bd(int32_t p) { return (p >= 0x40 && p <= 0x43) || p == 0xF001; }
bool profile_rewritable(int32_t p) { return p == 0x0A || p == 0x12 || p == 0x13 || p == 0x14 || p == 0x1A || p == 0x2A || p == 0x43; }
bool profile_dual_layer(int32_t p) { return p == 0x15 || p == 0x16 || p == 0x2A || p == 0x2B; }

int64_t profile_capacity(int32_t profile)
{
    for (auto& p : profiles)
        if (profile == p.value) return p.capacity;
    return 0;
}

static std::string first_line(const std::string& path)
{
    std::ifstream f(path);
    std::string s;
    std::getline(f, s);
    while (!s.empty() && (s.back() == '\r' || s.back() == ' ')) s.pop_back();
    return s;
}

// toc: "state <closed> <formatted> <sessionOpen>", then one line per track:
// "track <session> <number> <data|audio> <start> <blocks> <blockSize> <closed>"
Disc load_disc(int drive)
{
    std::lock_guard<std::recursive_mutex> lock(drives_mutex());
    Disc d;
    d.drive = drive;
    d.dir = drive_dir(drive);
    std::string media = disc_file(d, "media");
    d.profile = fs::exists(media) ? profile_from_name(first_line(media)) : DvdPlusRw;
    std::ifstream toc(disc_file(d, "toc"));
    std::string line, word;
    while (d.present() && std::getline(toc, line)) {
        std::istringstream in(line);
        in >> word;
        if (word == "state") {
            in >> d.closed >> d.formatted >> d.sessionOpen;
        } else if (word == "track") {
            Track t;
            std::string type;
            in >> t.session >> t.number >> type >> t.start >> t.blocks >> t.blockSize >> t.closed;
            t.audio = type == "audio";
            if (in) d.tracks.push_back(t);
        }
    }
    return d;
}

void save_disc(const Disc& d)
{
    std::lock_guard<std::recursive_mutex> lock(drives_mutex());
    std::ostringstream toc;
    toc << "state " << d.closed << ' ' << d.formatted << ' ' << d.sessionOpen << '\n';
    for (const Track& t : d.tracks)
        toc << "track " << t.session << ' ' << t.number << ' ' << (t.audio ? "audio" : "data") << ' ' << t.start
            << ' ' << t.blocks << ' ' << t.blockSize << ' ' << t.closed << '\n';
    std::string s = toc.str(), media = std::string(profile_name(d.profile)) + "\n";
    stub::write_file(disc_file(d, "toc"), s.data(), s.size());
    stub::write_file(disc_file(d, "media"), media.data(), media.size());
}

int32_t next_writable(const Disc& d)
{
    return d.tracks.empty() ? 0 : d.tracks.back().start + d.tracks.back().blocks;
}

int64_t free_blocks(const Disc& d)
{
    return d.present() && !d.closed ? profile_capacity(d.profile) - next_writable(d) : 0;
}

int32_t session_count(const Disc& d) { return d.tracks.empty() ? 0 : d.tracks.back().session; }

const Track* find_track(const Disc& d, int32_t number)
{
    for (const Track& t : d.tracks)
        if (t.number == number) return &t;
    return nullptr;
}

std::string track_file(const Disc& d, int32_t number)
{
    char name[32];
    snprintf(name, sizeof name, "track%02d.bin", number);
    return disc_file(d, name);
}

int32_t append_track(Disc& d, void* errObj, bool audio, const uint8_t* data, size_t size,
                     int32_t blockSize, bool closeSession, bool closeDisc)
{
    if (!d.present())
        return fail(errObj, FacDevice, DeviceMediumNotPresent, "no disc in drive " + std::to_string(d.drive));
    if (d.closed || d.rom())
        return fail(errObj, FacDevice, DeviceIncompatibleMedium, "the disc cannot be written");
    Track t;
    t.blocks = int32_t((size + blockSize - 1) / blockSize);
    if (t.blocks > free_blocks(d))
        return fail(errObj, FacDevice, DeviceEndOfUserArea, "the track does not fit on the disc");
    t.audio = audio;
    t.blockSize = blockSize;
    t.start = next_writable(d);
    t.number = d.tracks.empty() ? 1 : d.tracks.back().number + 1;
    t.session = session_count(d) + (d.sessionOpen ? 0 : 1);
    t.closed = true;
    std::vector<uint8_t> bytes(data, data + size);
    bytes.resize(size_t(t.blocks) * blockSize);
    if (!stub::write_file(track_file(d, t.number), bytes.data(), bytes.size()))
        return fail(errObj, FacDevice, DeviceWriteProtected, "cannot write " + track_file(d, t.number));
    d.tracks.push_back(t);
    d.sessionOpen = !closeSession && !closeDisc;
    d.closed = closeDisc;
    save_disc(d);
    ok(errObj);
    return t.number;
}

bool read_track(const Disc& d, int32_t number, std::vector<uint8_t>& out)
{
    return find_track(d, number) && stub::read_file(track_file(d, number), out);
}

bool read_blocks(const Disc& d, int32_t lba, int32_t blocks, std::vector<uint8_t>& out, int32_t* blockSize)
{
    for (const Track& t : d.tracks) {
        if (lba < t.start || lba >= t.start + t.blocks) continue;
        std::vector<uint8_t> all;
        read_track(d, t.number, all);
        all.resize(size_t(t.blocks) * t.blockSize);
        int32_t n = std::min(blocks, t.start + t.blocks - lba);
        auto from = all.begin() + size_t(lba - t.start) * t.blockSize;
        out.assign(from, from + size_t(n) * t.blockSize);
        if (blockSize) *blockSize = t.blockSize;
        return true;
    }
    return false;
}

void erase_disc(Disc& d)
{
    for (const Track& t : d.tracks) fs::remove(track_file(d, t.number));
    fs::remove(disc_file(d, "cdtext.bin"));
    fs::remove(disc_file(d, "mcn"));
    d.tracks.clear();
    d.closed = d.sessionOpen = false;
    save_disc(d);
}

bool eject(Device* dev, bool out)
{
    int32_t arrival;
    std::string dir;
    {
        std::lock_guard<std::recursive_mutex> lock(drives_mutex());
        Disc d = load_disc(dev->drive);
        dir = d.dir;
        fs::path ejected = fs::path(d.dir) / "ejected";
        int n = 0;
        while (fs::exists(ejected / std::to_string(n))) ++n;
        if (out == !d.present()) return ok(dev);
        std::error_code ec;
        if (out) {
            fs::path to = ejected / std::to_string(n);
            fs::create_directories(to, ec);
            for (auto& e : fs::directory_iterator(d.dir))
                if (e.path().filename() != "ejected") fs::rename(e.path(), to / e.path().filename(), ec);
            d = Disc{dev->drive, d.dir};
        } else {
            std::string last = n ? (ejected / std::to_string(n - 1) / "media").string() : "";
            int32_t profile = n && fs::exists(last) ? profile_from_name(first_line(last)) : NoCurrentProfile;
            d = Disc{dev->drive, d.dir, profile ? profile : DvdPlusRw};
            fs::remove(disc_file(d, "toc"), ec);
        }
        save_disc(d);
        arrival = !out;
    }
    ok(dev);
    const EngineCallback* cb = dev->engine ? cbs<EngineCallback>(dev->engine) : nullptr;
    if (cb && cb->onMediaChange) cb->onMediaChange(stub::from_utf8(dir).c_str(), dev->drive, arrival, cb->context);
    return true;
}

} // namespace burner

using burner::O;

STUB_EXPORT int32_t ErrorInfo_code(void* e) { return static_cast<stub::ErrorInfo*>(e)->code; }
STUB_EXPORT int32_t ErrorInfo_facility(void* e) { return static_cast<stub::ErrorInfo*>(e)->facility; }
STUB_EXPORT const char16_t* ErrorInfo_message(void* e) { return static_cast<stub::ErrorInfo*>(e)->message.c_str(); }

#define BURNER_RELEASE(Cls) STUB_EXPORT void Cls##_release(void* p) { stub::ref_release(p); }
BURNER_RELEASE(AudioCD) BURNER_RELEASE(AudioInput) BURNER_RELEASE(AudioOutput) BURNER_RELEASE(BDFormatParameters)
BURNER_RELEASE(BlockDevice) BURNER_RELEASE(CDMode) BURNER_RELEASE(CDSector) BURNER_RELEASE(CDSession)
BURNER_RELEASE(CDText) BURNER_RELEASE(CDTrack) BURNER_RELEASE(DataDisc) BURNER_RELEASE(DataFile)
BURNER_RELEASE(DeviceEnum) BURNER_RELEASE(Device) BURNER_RELEASE(DiscArchive) BURNER_RELEASE(DiscCopy)
BURNER_RELEASE(DiscInfo) BURNER_RELEASE(DiscLayout) BURNER_RELEASE(Engine) BURNER_RELEASE(MediaInfo)
BURNER_RELEASE(QSubChannel) BURNER_RELEASE(RawTocTrack) BURNER_RELEASE(RawToc) BURNER_RELEASE(SessionInfo)
BURNER_RELEASE(SpeedEnum) BURNER_RELEASE(Toc) BURNER_RELEASE(TrackBuffer) BURNER_RELEASE(TrackInfoEx)
BURNER_RELEASE(UdfExtent) BURNER_RELEASE(VideoDVD) BURNER_RELEASE(ScsiInterface)

#define BURNER_ERROR(Cls) STUB_EXPORT void* Cls##_error(void* p) { return &O(p)->error; }
BURNER_ERROR(AudioCD) BURNER_ERROR(BlockDevice) BURNER_ERROR(DataDisc) BURNER_ERROR(DeviceEnum) BURNER_ERROR(Device)
BURNER_ERROR(DiscArchive) BURNER_ERROR(DiscCopy) BURNER_ERROR(DiscLayout) BURNER_ERROR(Engine) BURNER_ERROR(VideoDVD)
BURNER_ERROR(ScsiInterface)
