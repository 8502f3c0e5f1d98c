// Stand-in for the SolteLin Burner engine (libSolteLinBurnerNative), not the engine itself:
// DiscCopy entry points. A copy image is a text header (the source disc's track table) followed
// by the tracks' data; it is written to a blank disc track by track.
#include "burner.h"
#include <cstdio>
#include <filesystem>
#include <sstream>

using namespace burner;

enum : int32_t { CopyMediumNotPresent = 0x09000003, CopyInvalidParameters, CopyIncompatibleMedia, CopyInterrupted,
    CopyDestinationNotBlank, CopySourceBlank, CopyInvalidImage, CopyCoincide = 0x0900000C, CopyInsufficientSpace = 0x09000012 };
enum { ReadingToc, ReadingData, WritingData, WritingLeadOut };
enum Family { CD, DVD, BD };

// NativeAPI.DiscCopyCallback_C
struct DiscCopyCallback {
    void* context;
    int32_t (*onContinueCopy)(void*);
    void (*onProgress)(uint32_t position, uint32_t all, void*);
    void (*onStatus)(int32_t status, void*);
    void (*onTrackStatus)(int32_t track, int32_t percent, void*);
};

struct DiscCopy : Obj {
    void* errorDevice = nullptr; // the device of the last error, compared by pointer only
    DiscCopy() : Obj("DiscCopy") {}
};

static bool copy_fail(DiscCopy* c, void* device, int32_t code, const std::string& message)
{
    c->errorDevice = device;
    return fail(c, FacDiscCopy, code, message);
}

static void status(DiscCopy* c, int32_t s)
{
    const DiscCopyCallback* cb = cbs<DiscCopyCallback>(c);
    if (cb && cb->onStatus) cb->onStatus(s, cb->context);
}

// Reports a finished track and the blocks done so far; false when the caller stops the copy.
static bool track_done(DiscCopy* c, int32_t track, uint32_t done, uint32_t all)
{
    const DiscCopyCallback* cb = cbs<DiscCopyCallback>(c);
    if (cb && cb->onTrackStatus) cb->onTrackStatus(track, 100, cb->context);
    if (cb && cb->onProgress) cb->onProgress(done, all, cb->context);
    if (cb && cb->onContinueCopy && !cb->onContinueCopy(cb->context))
        return copy_fail(c, nullptr, CopyInterrupted, "the copy was interrupted");
    return true;
}

// The drive's disc when the device holds media of the family.
static bool media(DiscCopy* c, void* device, Family f, Disc& d)
{
    if (!device) return copy_fail(c, nullptr, CopyInvalidParameters, "no device");
    d = load_disc(drive_of(device));
    if (!d.present()) return copy_fail(c, device, CopyMediumNotPresent, "no disc in drive " + std::to_string(d.drive));
    bool fits = f == CD ? profile_cd(d.profile) : f == DVD ? profile_dvd(d.profile) : profile_bd(d.profile);
    if (!fits) return copy_fail(c, device, CopyIncompatibleMedia, std::string(profile_name(d.profile)) + " is not the media for this copy");
    return true;
}

static bool check_target(DiscCopy* c, void* device, Family f, Disc& d)
{
    if (!media(c, device, f, d)) return false;
    if (!d.blank()) return copy_fail(c, device, CopyDestinationNotBlank, "the disc in drive " + std::to_string(d.drive) + " is not blank");
    return true;
}

// Header "SLCOPY1 <closed>", a line "track <session> <number> <data|audio> <blocks> <blockSize>" per
// track, "end"; then the tracks' data.
static bool read_image(DiscCopy* c, void* device, Family f, std::string& image)
{
    std::lock_guard<std::recursive_mutex> lock(drives_mutex());
    Disc d;
    if (!media(c, device, f, d)) return false;
    status(c, ReadingToc);
    if (d.blank()) return copy_fail(c, device, CopySourceBlank, "the disc in drive " + std::to_string(d.drive) + " is blank");
    std::ostringstream head;
    uint32_t all = 0, done = 0;
    head << "SLCOPY1 " << d.closed << '\n';
    for (const Track& t : d.tracks) {
        head << "track " << t.session << ' ' << t.number << ' ' << (t.audio ? "audio" : "data") << ' ' << t.blocks << ' ' << t.blockSize << '\n';
        all += t.blocks;
    }
    image = head.str() + "end\n";
    status(c, ReadingData);
    for (const Track& t : d.tracks) {
        std::vector<uint8_t> data;
        read_track(d, t.number, data);
        data.resize(size_t(t.blocks) * t.blockSize);
        image.append(data.begin(), data.end());
        if (!track_done(c, t.number, done += t.blocks, all)) return false;
    }
    return ok(c);
}

static bool write_image(DiscCopy* c, void* device, Family f, const std::string& image)
{
    std::lock_guard<std::recursive_mutex> lock(drives_mutex());
    Disc d;
    if (!check_target(c, device, f, d)) return false;
    std::istringstream in(image);
    std::string word;
    bool closed = false;
    std::vector<Track> tracks;
    in >> word >> closed;
    if (word != "SLCOPY1") return copy_fail(c, nullptr, CopyInvalidImage, "not a disc copy image");
    uint32_t all = 0, done = 0;
    size_t bytes = 0;
    while (in >> word && word == "track") {
        Track t;
        std::string type;
        in >> t.session >> t.number >> type >> t.blocks >> t.blockSize;
        t.audio = type == "audio";
        tracks.push_back(t);
        all += t.blocks;
        bytes += size_t(t.blocks) * t.blockSize;
    }
    size_t at = size_t(in.tellg()) + 1;
    if (word != "end" || tracks.empty() || at + bytes > image.size())
        return copy_fail(c, nullptr, CopyInvalidImage, "the image is damaged");
    if (all > free_blocks(d)) return copy_fail(c, device, CopyInsufficientSpace, "the image does not fit on the disc");
    status(c, WritingData);
    bool simulate = get_int(c, "simulateBurn");
    for (size_t i = 0; i < tracks.size(); ++i) {
        const Track& t = tracks[i];
        size_t size = size_t(t.blocks) * t.blockSize;
        bool last = i + 1 == tracks.size(), endSession = last || tracks[i + 1].session != t.session;
        if (!simulate && !append_track(d, c, t.audio, reinterpret_cast<const uint8_t*>(image.data() + at), size, t.blockSize,
                                       endSession, last && closed))
            return c->errorDevice = device, false;
        at += size;
        if (!track_done(c, t.number, done += t.blocks, all)) return false;
    }
    status(c, WritingLeadOut);
    return ok(c);
}

static bool create_image(void* p, const char16_t* imageFile, void* device, Family f)
{
    DiscCopy* c = static_cast<DiscCopy*>(p);
    c->errorDevice = nullptr;
    std::string image;
    if (!read_image(c, device, f, image)) return false;
    if (!stub::write_file(path8(imageFile), image.data(), image.size()))
        return copy_fail(c, nullptr, CopyInvalidParameters, "cannot write " + path8(imageFile));
    return true;
}

static bool write_image_file(void* p, void* device, const char16_t* imageFile, Family f)
{
    DiscCopy* c = static_cast<DiscCopy*>(p);
    c->errorDevice = nullptr;
    std::vector<uint8_t> bytes;
    if (!stub::read_file(path8(imageFile), bytes))
        return copy_fail(c, nullptr, CopyInvalidImage, "cannot read " + path8(imageFile));
    if (!write_image(c, device, f, std::string(bytes.begin(), bytes.end()))) return false;
    if (get_int(c, "deleteImageAfterBurn") && !get_int(c, "simulateBurn")) std::remove(path8(imageFile).c_str());
    return true;
}

// Source to destination, through a temporary image file when asked.
static bool copy_disc(void* p, void* dst, void* src, int32_t useTemporaryFiles, Family f)
{
    DiscCopy* c = static_cast<DiscCopy*>(p);
    c->errorDevice = nullptr;
    Disc d;
    if (src && dst && drive_of(src) == drive_of(dst))
        return copy_fail(c, dst, CopyCoincide, "source and destination are the same drive");
    if (!check_target(c, dst, f, d)) return false;
    std::string image;
    if (!read_image(c, src, f, image)) return false;
    if (useTemporaryFiles) {
        std::string tmp = (std::filesystem::temp_directory_path() / ("soltelin-copy-" + std::to_string(intptr_t(c)) + ".img")).string();
        std::vector<uint8_t> bytes;
        bool wrote = stub::write_file(tmp, image.data(), image.size()) && stub::read_file(tmp, bytes);
        std::remove(tmp.c_str());
        if (!wrote) return copy_fail(c, nullptr, CopyInvalidParameters, "cannot write the temporary image " + tmp);
        image.assign(bytes.begin(), bytes.end());
    }
    return write_image(c, dst, f, image);
}

STUB_EXPORT void* CreateDiscCopy() { return new DiscCopy(); }
BURNER_SETCALLBACK(DiscCopy, DiscCopyCallback)
STUB_EXPORT void DiscCopy_setSimulateBurn(void* p, int32_t v) { set_int(p, "simulateBurn", v); }
STUB_EXPORT void DiscCopy_setDeleteImageAfterBurn(void* p, int32_t v) { set_int(p, "deleteImageAfterBurn", v); }
STUB_EXPORT void* DiscCopy_errorDevice(void* p) { return static_cast<DiscCopy*>(p)->errorDevice; }

STUB_EXPORT int32_t DiscCopy_createImageFromCD(void* p, const char16_t* img, void* dev, int32_t) { return create_image(p, img, dev, CD); }
STUB_EXPORT int32_t DiscCopy_writeImageToCD(void* p, void* dev, const char16_t* img, int32_t) { return write_image_file(p, dev, img, CD); }
STUB_EXPORT int32_t DiscCopy_copyCD(void* p, void* dst, void* src, int32_t tmp, int32_t, int32_t) { return copy_disc(p, dst, src, tmp, CD); }
STUB_EXPORT int32_t DiscCopy_createImageFromDVD(void* p, const char16_t* img, void* dev) { return create_image(p, img, dev, DVD); }
STUB_EXPORT int32_t DiscCopy_writeImageToDVD(void* p, void* dev, const char16_t* img) { return write_image_file(p, dev, img, DVD); }
STUB_EXPORT int32_t DiscCopy_copyDVD(void* p, void* dst, void* src, int32_t tmp) { return copy_disc(p, dst, src, tmp, DVD); }
STUB_EXPORT int32_t DiscCopy_createImageFromBD(void* p, const char16_t* img, void* dev) { return create_image(p, img, dev, BD); }
STUB_EXPORT int32_t DiscCopy_writeImageToBD(void* p, void* dev, const char16_t* img) { return write_image_file(p, dev, img, BD); }
STUB_EXPORT int32_t DiscCopy_copyBD(void* p, void* dst, void* src, int32_t tmp) { return copy_disc(p, dst, src, tmp, BD); }
