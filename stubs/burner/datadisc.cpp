// Stand-in for the SolteLin Burner engine (libSolteLinBurnerNative), not the engine itself:
// DataDisc with its volume, boot and cache properties. A data disc's layout becomes the plain
// image of datadisc.h, written to an image file or as a data track on the simulated disc.
#include "datadisc.h"
#include <algorithm>
#include <cstring>

using namespace burner;

namespace {

// DataDiscError codes.
enum : int32_t {
    InvalidParameters = 0x03000001, DeviceNotSet = 0x03000003, LayoutNotSet = 0x03000008, Interrupted = 0x03000009,
    DataStreamOpen = 0x03000013, IncompatibleMedia = 0x03000017, CannotLoadImageLayout = 0x03000019,
    MediumNotPresent = 0x0300001B, IO = 0x0300001D, InvalidWriteMethod = 0x0300001E, OutOfSpace = 0x03000023,
};
// DataDiscStatus values.
enum : int32_t { BuildingFileSystem = 0, WritingImage = 2, Initializing = 6, Writing = 7, WritingLeadOut = 8, LoadingImageLayout = 9 };

// NativeAPI.DataDiscCallback.
struct DataDiscCallback {
    void* context;
    int32_t (*onContinueWrite)(void*);
    void (*onProgress)(int64_t bytesWritten, int64_t all, void*);
    void (*onStatus)(int32_t status, void*);
    void (*onFileStatus)(int32_t fileNumber, const char16_t* filename, int32_t percentWritten, void*);
};

void status(void* p, int32_t s)
{
    const DataDiscCallback* cb = cbs<DataDiscCallback>(p);
    if (cb && cb->onStatus) cb->onStatus(s, cb->context);
}

bool go_on(void* p)
{
    const DataDiscCallback* cb = cbs<DataDiscCallback>(p);
    return !cb || !cb->onContinueWrite || cb->onContinueWrite(cb->context);
}

void progress(void* p, int64_t done, int64_t all)
{
    const DataDiscCallback* cb = cbs<DataDiscCallback>(p);
    if (cb && cb->onProgress) cb->onProgress(done, all, cb->context);
}

// The manifest header: image type, volume label and every volume property that was set.
std::string header(void* p)
{
    std::string h = "type " + std::to_string(get_int(p, "imageType")) + "\n", label;
    if (get_int(p, "dvdVideo")) h += "dvdVideo 1\n";
    for (const char* group : {"isoVolumeProps", "jolietVolumeProps", "udfVolumeProps"}) {
        Obj* props = child(p, group, group);
        if (label.empty()) label = str8(props, "volumeLabel");
        for (auto& s : props->strs)
            if (!s.second.empty()) h += std::string(group, strlen(group) - 11) + "." + s.first + " " + stub::to_utf8(s.second) + "\n";
    }
    return "label " + label + "\n" + h;
}

int drive(void* p) { return drive_of(get_obj(p, "device")); }

// Builds the layout's image, firing file status, progress and continue; false with the error set.
bool build(void* p, int32_t base, std::vector<uint8_t>& image)
{
    ImageHooks hooks;
    hooks.beforeFile = [p](int32_t, const Entry&) { return go_on(p); };
    hooks.afterFile = [p](int32_t n, const Entry& e, int64_t done, int64_t all) {
        const DataDiscCallback* cb = cbs<DataDiscCallback>(p);
        if (cb && cb->onFileStatus) cb->onFileStatus(n, stub::from_utf8(e.path).c_str(), 100, cb->context);
        progress(p, done, all);
    };
    size_t failed = 0;
    std::string why;
    ImageResult r = build_image(plan_image(get_obj(p, "layout"), header(p), drive(p), base), drive(p), image, hooks, &failed, why);
    if (r == ImageInterrupted) return fail(p, FacDataDisc, Interrupted, "interrupted by the continue callback");
    if (r == ImageReadError) return fail(p, FacDataDisc, DataStreamOpen, why);
    return true;
}

// Loads the device's disc when a data track can be written to it; false with the error set.
bool writable(void* p, Disc& d)
{
    if (!get_obj(p, "device")) return fail(p, FacDataDisc, DeviceNotSet, "no device is set");
    d = load_disc(drive(p));
    int64_t m = get_int(p, "writeMethod");
    if (!d.present()) return fail(p, FacDataDisc, MediumNotPresent, "no disc in the drive");
    if (d.closed || d.rom())
        return fail(p, FacDataDisc, IncompatibleMedia, "the disc is closed or cannot be written");
    if (m && !(profile_cd(d.profile) ? m <= 0x20 : profile_bd(d.profile) ? m == 0x200 : m >= 0x40 && m <= 0x100))
        return fail(p, FacDataDisc, InvalidWriteMethod, "the write method does not suit the media");
    return true;
}

bool fits(void* p, const Disc& d, int64_t blocks)
{
    return blocks <= free_blocks(d) || fail(p, FacDataDisc, OutOfSpace, "the image does not fit on the disc");
}

// Writes the image as a data track unless simulating.
bool burn(void* p, Disc& d, const std::vector<uint8_t>& image)
{
    status(p, Writing);
    if (!get_int(p, "simulateBurn")) {
        if (!append_track(d, p, false, image.data(), image.size(), BlockBytes, get_int(p, "closeSession"), get_int(p, "closeDisc")))
            return false;
        if (!get_int(p, "closeTrack")) {
            d.tracks.back().closed = false;
            save_disc(d);
        }
    }
    progress(p, int64_t(image.size()), int64_t(image.size()));
    status(p, WritingLeadOut);
    return ok(p);
}

// Writes a ready image (file or stream) to the disc.
bool burn_image(void* p, bool read, const std::vector<uint8_t>& image, const std::string& what)
{
    std::lock_guard<std::recursive_mutex> lock(drives_mutex());
    Disc d;
    if (!writable(p, d)) return false;
    if (!read) return fail(p, FacDataDisc, DataStreamOpen, "cannot read " + what);
    if (!fits(p, d, (int64_t(image.size()) + BlockBytes - 1) / BlockBytes)) return false;
    status(p, Initializing);
    if (!go_on(p)) return fail(p, FacDataDisc, Interrupted, "interrupted by the continue callback");
    return burn(p, d, image);
}

// Sets the layout read back from an image; the loaded size is the image's.
bool load(void* p, DataFile* tree, int64_t blocks)
{
    if (!tree) return fail(p, FacDataDisc, CannotLoadImageLayout, "no image layout found");
    set_obj(p, "layout", tree);
    stub::ref_release(tree);
    set_int(p, "loadedImageSizeInBlocks", blocks);
    return ok(p);
}

// Unites src into dst: folders merge, a name in both keeps dst's entry unless srcWins.
void merge(Obj* dst, Obj* src, bool srcWins)
{
    auto& items = file_children(dst)->items;
    for (Obj* s : file_children(src)->items) {
        auto same = std::find_if(items.begin(), items.end(), [s](Obj* d) { return str8(d, "longFilename") == str8(s, "longFilename"); });
        if (same != items.end() && get_int(*same, "directory") && get_int(s, "directory")) {
            merge(*same, s, srcWins);
        } else if (same == items.end()) {
            items.push_back(copy_tree(s));
        } else if (srcWins) {
            stub::ref_release(*same);
            *same = copy_tree(s);
        }
    }
}

} // namespace

STUB_EXPORT void* CreateDataDisc()
{
    Obj* p = make("DataDisc");
    set_int(p, "closeTrack", 1);
    set_int(p, "closeSession", 1);
    set_int(p, "imageType", 2);
    return p;
}
BURNER_SETCALLBACK(DataDisc, DataDiscCallback)
STUB_EXPORT void DataDisc_setDevice(void* p, void* device) { set_obj(p, "device", device); }
BURNER_INT(DataDisc, int32_t, simulateBurn, setSimulateBurn)
BURNER_INT(DataDisc, int32_t, closeDisc, setCloseDisc)
BURNER_INT(DataDisc, int32_t, closeSession, setCloseSession)
BURNER_INT(DataDisc, int32_t, closeTrack, setCloseTrack)
BURNER_INT(DataDisc, int32_t, bootable, setBootable)
BURNER_INT(DataDisc, int32_t, cdromXA, setCDRomXA)
BURNER_INT(DataDisc, int32_t, dvdVideo, setDVDVideo)
BURNER_INT(DataDisc, int32_t, filenameTranslation, setFilenameTranslation)
BURNER_INT(DataDisc, int32_t, imageType, setImageType)
BURNER_INT(DataDisc, int32_t, dataOverwrite, setDataOverwrite)
BURNER_INT(DataDisc, int32_t, writeMethod, setWriteMethod)
BURNER_INT(DataDisc, int32_t, writeStrategy, setWriteStrategy)
BURNER_INT(DataDisc, int32_t, imageConstraints, setImageConstraints)
BURNER_INT(DataDisc, int32_t, sessionStartAddress, setSessionStartAddress)
BURNER_INT(DataDisc, int32_t, layoutLoadTrack, setLayoutLoadTrack)
BURNER_INT_GET(DataDisc, int32_t, loadedImageSizeInBlocks)
BURNER_OBJ_SUB(DataDisc, udfVolumeProps, "udfVolumeProps")
BURNER_OBJ_SUB(DataDisc, isoVolumeProps, "isoVolumeProps")
BURNER_OBJ_SUB(DataDisc, jolietVolumeProps, "jolietVolumeProps")
BURNER_OBJ_SUB(DataDisc, bootProps, "BootProps")
BURNER_OBJ_SUB(DataDisc, cachePolicy, "CachePolicy")

STUB_EXPORT int32_t DataDisc_imageSizeInBlocks(void* p)
{
    return get_obj(p, "layout") ? int32_t(plan_image(get_obj(p, "layout"), header(p)).sizeInBlocks) : 0;
}
STUB_EXPORT int64_t DataDisc_imageSizeInBytes(void* p) { return int64_t(DataDisc_imageSizeInBlocks(p)) * BlockBytes; }

STUB_EXPORT int32_t DataDisc_setImageLayoutFromFolder(void* p, const char16_t* folder, int32_t sortByFilename)
{
    DataFile* tree = tree_from_folder(path8(folder), sortByFilename);
    if (!tree) return fail(p, FacDataDisc, InvalidParameters, "no such folder: " + path8(folder));
    set_obj(p, "layout", tree);
    stub::ref_release(tree);
    return ok(p);
}

STUB_EXPORT int32_t DataDisc_setImageLayout(void* p, void* root, int32_t sortByFilename)
{
    if (root && sortByFilename) sort_tree(root);
    set_obj(p, "layout", root);
    return ok(p);
}

STUB_EXPORT void* DataDisc_copyImageLayout(void* p) { return copy_tree(get_obj(p, "layout")); }

STUB_EXPORT int32_t DataDisc_writeToImageFile(void* p, const char16_t* file)
{
    std::vector<uint8_t> image;
    if (!get_obj(p, "layout")) return fail(p, FacDataDisc, LayoutNotSet, "no image layout is set");
    status(p, BuildingFileSystem);
    status(p, WritingImage);
    if (!build(p, -1, image)) return false;
    if (!stub::write_file(path8(file), image.data(), image.size()))
        return fail(p, FacDataDisc, IO, "cannot write " + path8(file));
    return ok(p);
}

STUB_EXPORT int32_t DataDisc_writeToDisc(void* p, int32_t dismount)
{
    std::lock_guard<std::recursive_mutex> lock(drives_mutex());
    Disc d;
    std::vector<uint8_t> image;
    if (!get_obj(p, "layout")) return fail(p, FacDataDisc, LayoutNotSet, "no image layout is set");
    if (!writable(p, d) || !fits(p, d, plan_image(get_obj(p, "layout"), header(p), drive(p), next_writable(d)).sizeInBlocks))
        return false;
    status(p, Initializing);
    status(p, BuildingFileSystem);
    return build(p, next_writable(d), image) && burn(p, d, image);
}

STUB_EXPORT int32_t DataDisc_writeImageToDisc(void* p, const char16_t* file, int32_t dismount)
{
    std::vector<uint8_t> image;
    bool read = stub::read_file(path8(file), image);
    return burn_image(p, read, image, path8(file));
}

STUB_EXPORT int32_t DataDisc_writeImageToDiscEx(void* p, const stub::StreamCallback* s, void* reserved, int32_t dismount)
{
    std::vector<uint8_t> image;
    bool read = s && stub::stream_read_all(*s, image);
    return burn_image(p, read, image, "the image stream");
}

STUB_EXPORT int32_t DataDisc_loadFromDisc(void* p, int32_t track)
{
    if (!get_obj(p, "device")) return fail(p, FacDataDisc, DeviceNotSet, "no device is set");
    Disc d = load_disc(drive(p));
    const Track* t = find_track(d, track);
    std::vector<uint8_t> data;
    if (!d.present()) return fail(p, FacDataDisc, MediumNotPresent, "no disc in the drive");
    status(p, LoadingImageLayout);
    if (!t || t->audio || !read_track(d, track, data)) return fail(p, FacDataDisc, CannotLoadImageLayout, "no data track " + std::to_string(track));
    set_int(p, "layoutLoadTrack", track);
    return load(p, parse_image(data, "", t->start), t->blocks);
}

STUB_EXPORT int32_t DataDisc_loadFromFile(void* p, const char16_t* file)
{
    std::vector<uint8_t> data;
    if (!stub::read_file(path8(file), data)) return fail(p, FacDataDisc, DataStreamOpen, "cannot read " + path8(file));
    status(p, LoadingImageLayout);
    return load(p, parse_image(data, path8(file), 0), int64_t(data.size() / BlockBytes));
}

STUB_EXPORT int32_t DataDisc_merge(void* p, void* right, int32_t direction)
{
    Obj* r = right ? get_obj(right, "layout") : nullptr;
    if (!r) return fail(p, FacDataDisc, LayoutNotSet, "the other data disc has no image layout");
    DataFile* tree = get_obj(p, "layout") ? copy_tree(get_obj(p, "layout")) : new_datafile("", true);
    merge(tree, r, direction != 0);
    set_obj(p, "layout", tree);
    stub::ref_release(tree);
    return ok(p);
}

#define VOLUME_STRS(Cls) BURNER_STR(Cls, copyrightFile, setCopyrightFile) BURNER_STR(Cls, abstractFile, setAbstractFile) \
    BURNER_STR(Cls, volumeLabel, setVolumeLabel) BURNER_STR(Cls, volumeSet, setVolumeSet) \
    BURNER_DBL(Cls, volumeCreationDateTime, setVolumeCreationDateTime)
#define ISO_PROPS(Cls) VOLUME_STRS(Cls) BURNER_STR(Cls, systemID, setSystemID) BURNER_STR(Cls, publisher, setPublisher) \
    BURNER_STR(Cls, dataPreparer, setDataPreparer) BURNER_STR(Cls, application, setApplication) \
    BURNER_STR(Cls, bibliographicFile, setBibliographicFile) \
    BURNER_INT(Cls, int32_t, isVersionAppendedToNames, setVersionAppendedToNames) \
    BURNER_INT(Cls, int32_t, isDotAppendedToNames, setDotAppendedToNames)
ISO_PROPS(IsoVolumeProps)
ISO_PROPS(JolietVolumeProps)
VOLUME_STRS(UdfVolumeProps)
BURNER_INT(UdfVolumeProps, int32_t, textEncoding, setTextEncoding)
BURNER_INT(UdfVolumeProps, int32_t, allocDescType, setAllocDescType)
BURNER_INT(UdfVolumeProps, int32_t, revision, setRevision)
BURNER_INT(UdfVolumeProps, int32_t, protectedContent, setProtectedContent)

BURNER_STR(BootProps, imageFile, setImageFile)
BURNER_INT(BootProps, int32_t, emulation, setEmulation)
BURNER_INT(BootProps, uint16_t, loadSegment, setLoadSegment)
BURNER_INT(BootProps, uint16_t, sectorCount, setSectorCount)
BURNER_INT(BootProps, int32_t, platformID, setPlatformID)

BURNER_INT(CachePolicy, int32_t, cacheSmallFiles, setCacheSmallFiles)
BURNER_INT(CachePolicy, int32_t, smallFilesCacheSize, setSmallFilesCacheSize)
BURNER_INT(CachePolicy, int32_t, smallFileSizeThreshold, setSmallFileSizeThreshold)
