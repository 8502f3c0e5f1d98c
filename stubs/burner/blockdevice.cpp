// Stand-in for the SolteLin Burner engine (libSolteLinBurnerNative), not the engine itself:
// BlockDevice writes whole blocks at its write address: over the tracks of a rewritable disc, else
// on one open data track, zeros filling the blocks it skips; it finalizes them
// with a plain image manifest (datadisc.h) that points at the files where they were written.
#include "datadisc.h"

using namespace burner;

namespace {

// BlockDeviceError codes.
enum : int32_t { DeviceNotSet = 0x05000002, MediumNotPresent = 0x05000003, InvalidParameters = 0x05000004,
    InvalidBlockSize = 0x05000005, CommandSequence = 0x05000006, IncompatibleMedia = 0x05000007, InvalidDataSource = 0x05000009 };

int drive(void* p) { return drive_of(get_obj(p, "device")); }

// Loads the device's disc when the block device is open; false with the error set.
bool opened(void* p, Disc& d)
{
    if (!get_obj(p, "device")) return fail(p, FacBlockDevice, DeviceNotSet, "no device is set");
    if (!get_int(p, "open")) return fail(p, FacBlockDevice, CommandSequence, "the block device is not open");
    d = load_disc(drive(p));
    return true;
}

// Closes the track that write() keeps open.
void close_track(void* p, Disc& d)
{
    for (Track& t : d.tracks)
        if (t.number == get_int(p, "track")) t.closed = true;
    set_int(p, "track", 0);
    save_disc(d);
}

// Writes blocks at lba over the tracks there; the open track, the last one, grows to hold them.
bool write_blocks(void* p, Disc& d, int32_t lba, const uint8_t* data, int32_t blocks)
{
    for (Track& t : d.tracks) {
        bool open = &t == &d.tracks.back() && t.number == get_int(p, "track");
        int32_t n = open ? blocks : std::min(blocks, t.start + t.blocks - lba);
        if (lba < t.start || n <= 0) continue;
        if (t.audio) return fail(p, FacBlockDevice, IncompatibleMedia, "cannot write data blocks over an audio track");
        if (!stub::write_file_at(track_file(d, t.number), int64_t(lba - t.start) * BlockBytes, data, size_t(n) * BlockBytes))
            return fail(p, FacDevice, DeviceWriteProtected, "cannot write " + track_file(d, t.number));
        if (open) t.blocks = std::max(t.blocks, lba - t.start + n), t.closed = false;
        lba += n, data += size_t(n) * BlockBytes, blocks -= n;
    }
    return true;
}

} // namespace

STUB_EXPORT void* CreateBlockDevice() { return make("BlockDevice"); }
STUB_EXPORT void BlockDevice_setDevice(void* p, void* device) { set_obj(p, "device", device); }
BURNER_INT_GET(BlockDevice, int32_t, writeAddress)
BURNER_INT_GET(BlockDevice, int32_t, isFinalized)
BURNER_STR(BlockDevice, tempDiscID, setTempDiscID)

STUB_EXPORT int32_t BlockDevice_open(void* p, int32_t flags, int32_t startLba)
{
    if (!get_obj(p, "device")) return fail(p, FacBlockDevice, DeviceNotSet, "no device is set");
    Disc d = load_disc(drive(p));
    if (!d.present()) return fail(p, FacBlockDevice, MediumNotPresent, "no disc in the drive");
    if (d.closed || d.rom())
        return fail(p, FacBlockDevice, IncompatibleMedia, "the disc is closed or cannot be written");
    int32_t at = startLba < 0 ? next_writable(d) : startLba;
    if (at < next_writable(d) && !profile_rewritable(d.profile))
        return fail(p, FacBlockDevice, InvalidParameters, "start address " + std::to_string(at) + " is below the next writable address "
                    + std::to_string(next_writable(d)) + " of a write-once disc");
    if (startLba >= profile_capacity(d.profile))
        return fail(p, FacBlockDevice, InvalidParameters, "start address " + std::to_string(at) + " is past the disc's capacity of "
                    + std::to_string(profile_capacity(d.profile)) + " blocks");
    set_int(p, "writeAddress", at);
    set_int(p, "open", 1);
    set_int(p, "isFinalized", 0);
    return ok(p);
}

STUB_EXPORT int32_t BlockDevice_write(void* p, const uint8_t* data, uint32_t length)
{
    std::lock_guard<std::recursive_mutex> lock(drives_mutex());
    Disc d;
    if (!opened(p, d)) return false;
    if (!data || !length) return fail(p, FacBlockDevice, InvalidParameters, "no data to write");
    if (length % BlockBytes) return fail(p, FacBlockDevice, InvalidBlockSize, "the data is no whole number of blocks");
    int32_t blocks = int32_t(length / BlockBytes), at = int32_t(get_int(p, "writeAddress")), n = int32_t(get_int(p, "track"));
    if (at + blocks > next_writable(d)) {
        if (at - next_writable(d) + blocks > free_blocks(d))
            return fail(p, FacDevice, DeviceEndOfUserArea, "the data does not fit on the disc");
        if (!n || d.tracks.empty() || d.tracks.back().number != n) {
            if (!(n = append_track(d, p, false, data, 0, BlockBytes, false, false))) return false;
            set_int(p, "track", n);
        }
    }
    if (!write_blocks(p, d, at, data, blocks)) return false;
    save_disc(d);
    set_int(p, "writeAddress", get_int(p, "writeAddress") + blocks);
    return ok(p);
}

// Writes the layout's manifest (files on the disc stay where they are) as a track after the data.
STUB_EXPORT int32_t BlockDevice_finalizeDisc(void* p, void* layout, const char16_t* label, int32_t closeTrack,
                                             int32_t closeSession, int32_t closeDisc, int32_t dismount)
{
    std::lock_guard<std::recursive_mutex> lock(drives_mutex());
    Disc d;
    if (!opened(p, d)) return false;
    close_track(p, d);
    std::vector<uint8_t> image;
    size_t failed = 0;
    std::string why;
    ImagePlan plan = plan_image(layout, "label " + path8(label) + "\n", drive(p), next_writable(d));
    if (build_image(plan, drive(p), image, ImageHooks(), &failed, why) != ImageOk)
        return fail(p, FacBlockDevice, InvalidDataSource, why);
    if (!append_track(d, p, false, image.data(), image.size(), BlockBytes, closeSession, closeDisc))
        return false;
    set_int(p, "isFinalized", 1);
    return ok(p);
}

STUB_EXPORT int32_t BlockDevice_close(void* p)
{
    std::lock_guard<std::recursive_mutex> lock(drives_mutex());
    Disc d;
    if (!opened(p, d)) return false;
    close_track(p, d);
    set_int(p, "open", 0);
    return ok(p);
}
