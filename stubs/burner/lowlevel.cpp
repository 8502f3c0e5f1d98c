// Stand-in for the SolteLin Burner engine (libSolteLinBurnerNative), not the engine itself:
// erase and format, low-level session/track writing (output buffer, WriteData, reserved tracks),
// low-level reading (TrackBuffer, raw CD blocks with a Q sub-channel, session layout), CDSector
// and a SCSI interface that knows TEST UNIT READY and INQUIRY. All on the simulated drive folder.
#include "burner.h"
#include <algorithm>
#include <cstring>
#include <fstream>

using namespace burner;

namespace burner { void save_cdtext(const Disc& d, void* cdText); } // audio.cpp

namespace {

// DeviceError codes beside those of burner.h.
enum : int32_t {
    NotBDFormattable = 0x0100000F, InvalidFormatType = 0x01000006, SingleOpenSession = 0x0100000A,
    InvalidQSubChannelCRC = 0x0100000D, InvalidCDSession = 0x0100000E, IoProcessTerminated = 0x000B0006,
    CannotReadIncompatibleFormat = 0x00023002, CannotFormatIncompatibleMedium = 0x00023006, ProgramAreaEmpty = 0x00052C04,
};
enum : int32_t { Audio = 0, Mode0 = 1, Mode1 = 2, Mode2Formless = 3, Mode2Form1 = 4, Mode2Form2 = 5, Mode2Mixed = 6,
    ModeRaw = 7, Mode2Form1Xa = 8, Mode2Form1XaRaw = 9, TrackError = 255 };
const int32_t Raw = 2352, SubChannel = 96;

bool no_disc(void* p, const Disc& d) { return fail(p, FacDevice, DeviceMediumNotPresent, "no disc in drive " + std::to_string(d.drive)); }
bool disc_of(void* p, Disc& d)
{
    d = load_disc(drive_of(p));
    return d.present() ? ok(p) : no_disc(p, d);
}
const Track* track_at(const Disc& d, int32_t lba)
{
    for (const Track& t : d.tracks)
        if (lba >= t.start && lba < t.start + t.blocks) return &t;
    return nullptr;
}
uint8_t bcd(int v) { return uint8_t(v / 10 << 4 | v % 10); }
int unbcd(uint8_t b) { return (b >> 4) * 10 + (b & 15); }
void msf(uint8_t* at, int32_t frames) { at[0] = bcd(frames / 4500), at[1] = bcd(frames / 75 % 60), at[2] = bcd(frames % 75); }
int32_t frames(const uint8_t* at) { return unbcd(at[0]) * 4500 + unbcd(at[1]) * 75 + unbcd(at[2]); }

// ---- erase and format ---------------------------------------------------------------------------
void progress(void* p, const char* key, bool format)
{
    const DeviceCallback* cb = cbs<DeviceCallback>(p);
    for (double v = 0; v <= 100; v += 25) {
        set_dbl(p, key, v);
        auto f = cb ? (format ? cb->onFormatProgress : cb->onEraseProgress) : nullptr;
        if (f) f(v, cb->context);
    }
}

// A rewritable disc in the drive, or false with the given error.
bool rewritable(void* p, Disc& d, int32_t code)
{
    if (!disc_of(p, d)) return false;
    return profile_rewritable(d.profile) ? true : fail(p, FacDevice, code, std::string(profile_name(d.profile)) + " cannot be erased or formatted");
}

// EraseType: Disc, Minimal, LastTrack, UnreserveLastTrack, UncloseLastTrack, UncloseLastSession, LastSession.
bool erase(void* p, int32_t type)
{
    std::lock_guard<std::recursive_mutex> lock(drives_mutex());
    Disc d;
    if (!rewritable(p, d, DeviceIncompatibleMedium)) return false;
    progress(p, "eraseProgress", false);
    if (type <= 1) return erase_disc(d), true;
    if (d.blank()) return fail(p, FacDevice, ProgramAreaEmpty, "the disc is blank");
    int32_t last = d.tracks.back().session;
    if (type == 4 || type == 5) {
        d.closed = false, d.sessionOpen = true;
        if (type == 4) d.tracks.back().closed = false;
    } else {
        do {
            std::remove(track_file(d, d.tracks.back().number).c_str());
            d.tracks.pop_back();
        } while (type == 6 && !d.tracks.empty() && d.tracks.back().session == last);
        d.closed = false, d.sessionOpen = type != 6 && !d.tracks.empty();
    }
    save_disc(d);
    return true;
}

bool format(void* p, Disc& d)
{
    progress(p, "formatProgress", true);
    erase_disc(d);
    d.formatted = true;
    save_disc(d);
    return true;
}

// ---- low-level writing: one open session (and track) per device handle --------------------------
struct Writer : Obj {
    bool simulate = false, closeSession = true, closeDisc = false, trackOpen = false, audio = false;
    int32_t blockSize = 2048, trackStart = 0;
    std::vector<uint8_t> data, locked;
    Writer() : Obj("Writer") {}
};
Writer* writer(void* p) { return static_cast<Writer*>(get_obj(p, "writer")); }

void lead(void* p, bool out)
{
    const DeviceCallback* cb = cbs<DeviceCallback>(p);
    auto f = cb ? (out ? cb->onWriteLeadOut : cb->onWriteLeadIn) : nullptr;
    for (uint32_t b = 0; f && b <= 6750; b += 2250) f(b, 6750, cb->context);
}

// Media check: 0 any CD, 1 DVD, 2 BD.
bool start_session(void* p, int media, bool simulate, void* session, bool closeSession, bool closeDisc)
{
    Disc d;
    if (!disc_of(p, d)) return false;
    if (writer(p)) return fail(p, FacDevice, SingleOpenSession, "a session is already open");
    bool fits = media == 0 ? profile_cd(d.profile) : media == 1 ? profile_dvd(d.profile) : profile_bd(d.profile);
    if (!fits || d.closed || d.rom())
        return fail(p, FacDevice, DeviceIncompatibleMedium, std::string(profile_name(d.profile)) + " cannot take this session");
    Writer* w = new Writer();
    w->simulate = simulate, w->closeSession = closeSession, w->closeDisc = closeDisc;
    set_obj(w, "session", session);
    set_obj(p, "writer", w);
    stub::ref_release(w);
    lead(p, false);
    return true;
}

bool start_track(void* p, bool audio)
{
    Writer* w = writer(p);
    if (!w) return fail(p, FacDevice, DeviceNoActiveSession, "no session was started");
    if (w->trackOpen) return fail(p, FacDevice, DeviceInvalidParameters, "a track is already open");
    w->trackOpen = true, w->audio = audio, w->blockSize = audio ? Raw : 2048;
    w->trackStart = next_writable(load_disc(drive_of(p)));
    w->data.clear();
    return ok(p);
}

bool end_track(void* p, bool closeTrack)
{
    Writer* w = writer(p);
    if (!w || !w->trackOpen) return fail(p, FacDevice, DeviceNoActiveSession, "no track was started");
    w->trackOpen = false;
    if (w->simulate) return ok(p);
    std::lock_guard<std::recursive_mutex> lock(drives_mutex());
    Disc d = load_disc(drive_of(p));
    if (!append_track(d, p, w->audio, w->data.data(), w->data.size(), w->blockSize, false, false)) return false;
    d.tracks.back().closed = closeTrack;
    save_disc(d);
    return true;
}

bool end_session(void* p, bool closeSession, bool closeDisc)
{
    Writer* w = writer(p);
    if (!w) return fail(p, FacDevice, DeviceNoActiveSession, "no session was started");
    if (w->trackOpen && !end_track(p, true)) return false;
    lead(p, true);
    if (!w->simulate) {
        std::lock_guard<std::recursive_mutex> lock(drives_mutex());
        Disc d = load_disc(drive_of(p));
        d.sessionOpen = d.sessionOpen && !closeSession && !closeDisc;
        d.closed = d.closed || closeDisc;
        save_disc(d);
        if (Obj* t = get_obj(p, "cdTextForWriting")) save_cdtext(d, t);
        Obj* s = get_obj(w, "session");
        if (s && get_int(p, "mcnEnabled")) {
            std::string mcn = str8(s, "mcn");
            stub::write_file(disc_file(d, "mcn"), mcn.data(), mcn.size());
        }
    }
    set_obj(p, "writer", nullptr);
    return ok(p);
}

// Writes blocks at lba into the open track, else into a track on the disc that is not closed.
bool write_at(void* p, int32_t lba, const uint8_t* data, uint32_t blocks, int32_t blockSize)
{
    Writer* w = writer(p);
    if (w && w->trackOpen) {
        if (blockSize != w->blockSize || lba < w->trackStart) return fail(p, FacDevice, DeviceInvalidParameters, "the block size or LBA does not fit the track");
        size_t at = size_t(lba - w->trackStart) * blockSize, size = size_t(blocks) * blockSize;
        if (w->data.size() < at + size) w->data.resize(at + size);
        memcpy(w->data.data() + at, data, size);
        return ok(p);
    }
    std::lock_guard<std::recursive_mutex> lock(drives_mutex());
    Disc d;
    if (!disc_of(p, d)) return false;
    const Track* t = track_at(d, lba);
    if (!t || t->closed || t->blockSize != blockSize || lba + int32_t(blocks) > t->start + t->blocks)
        return fail(p, FacDevice, DeviceLbaOutOfRange, "no open track takes LBA " + std::to_string(lba));
    std::vector<uint8_t> all;
    read_track(d, t->number, all);
    memcpy(all.data() + size_t(lba - t->start) * blockSize, data, size_t(blocks) * blockSize);
    stub::write_file(track_file(d, t->number), all.data(), all.size());
    return ok(p);
}

bool reserve(void* p, int64_t blocks)
{
    std::lock_guard<std::recursive_mutex> lock(drives_mutex());
    Disc d;
    if (!disc_of(p, d)) return false;
    if (blocks <= 0) return fail(p, FacDevice, DeviceInvalidParameters, "nothing to reserve");
    std::vector<uint8_t> zeros(size_t(blocks) * 2048);
    if (!append_track(d, p, false, zeros.data(), zeros.size(), 2048, false, false)) return false;
    d.tracks.back().closed = false;
    save_disc(d);
    return true;
}

// ---- low-level reading --------------------------------------------------------------------------
struct TrackBuffer : Obj {
    int32_t blockSize, maxBlocks, blocks = 0;
    std::vector<uint8_t> buffer;
    TrackBuffer(int32_t size, uint32_t max) : Obj("TrackBuffer"), blockSize(size), maxBlocks(int32_t(max)) {}
};

// Reads up to `blocks` blocks of one track (at most the buffer's maxBlocks) into the buffer, or
// discards them for a NULL buffer; onRead per 16 blocks, onContinueReading may stop it.
bool read_into(void* p, void* buffer, int32_t lba, int32_t blocks, bool audio)
{
    Disc d;
    if (!disc_of(p, d)) return false;
    TrackBuffer* tb = static_cast<TrackBuffer*>(buffer);
    const Track* t = track_at(d, lba);
    if (!t) return fail(p, FacDevice, DeviceLbaOutOfRange, "no track holds LBA " + std::to_string(lba));
    if (t->audio != audio || (tb && tb->blockSize != t->blockSize))
        return fail(p, FacDevice, CannotReadIncompatibleFormat, std::string("the track at LBA ") + std::to_string(lba) + " is " + (t->audio ? "audio" : "data"));
    int32_t n = std::min(tb ? std::min(blocks, tb->maxBlocks) : blocks, t->start + t->blocks - lba);
    const DeviceCallback* cb = cbs<DeviceCallback>(p);
    std::vector<uint8_t> out, chunk;
    for (int32_t done = 0; done < n; done += 16) {
        read_blocks(d, lba + done, std::min(16, n - done), chunk);
        out.insert(out.end(), chunk.begin(), chunk.end());
        if (cb && cb->onRead) cb->onRead(lba, lba + n - 1, lba + done, uint32_t(std::min(16, n - done)), cb->context);
        if (cb && cb->onContinueReading && !cb->onContinueReading(cb->context))
            return fail(p, FacDevice, IoProcessTerminated, "reading was interrupted");
    }
    if (tb) tb->buffer = out, tb->blocks = std::max(0, n);
    return ok(p);
}

// CRC-16 (CCITT, inverted) of the first 10 Q bytes, as the Q sub-channel carries it.
uint16_t q_crc(const uint8_t* q)
{
    uint16_t crc = 0;
    for (int i = 0; i < 10; ++i)
        for (int b = 7; b >= 0; --b) crc = uint16_t((crc << 1) ^ ((((crc >> 15) ^ (q[i] >> b)) & 1) ? 0x1021 : 0));
    return uint16_t(~crc);
}

// The 96 sub-channel bytes of lba: the P..W channels deinterleaved (12 bytes each) or raw (bit 7 P,
// bit 6 Q of every byte). Only Q carries something: the current position.
void sub_channel(const Track& t, int32_t lba, bool rawFormat, uint8_t* out)
{
    uint8_t q[12] = { uint8_t((t.audio ? 0 : 4) << 4 | 1), bcd(t.number), 1 };
    msf(q + 3, lba - t.start);
    msf(q + 7, lba + 150);
    uint16_t crc = q_crc(q);
    q[10] = uint8_t(crc >> 8), q[11] = uint8_t(crc);
    memset(out, 0, SubChannel);
    for (int i = 0; i < SubChannel; ++i)
        if (rawFormat) out[i] = uint8_t((q[i / 8] >> (7 - i % 8) & 1) << 6);
    if (!rawFormat) memcpy(out + 12, q, 12);
}

// A 2352-byte raw sector: sync, header (MSF + mode) and the payload; EDC/ECC left zero.
const int32_t Payload[] = { 2352, 2336, 2048, 2336, 2336, 2336, 2336, 2448, 2048, 2056 };
bool encode(int32_t type, int32_t lba, bool scramble, uint8_t* out, const uint8_t* in, uint32_t size)
{
    if (type < Audio || type > Mode2Form1XaRaw || size < uint32_t(Payload[type])) return false;
    memset(out, 0, Raw);
    if (type == Audio || type == ModeRaw) return memcpy(out, in, Raw), true;
    memset(out + 1, 0xFF, 10);
    msf(out + 12, lba + 150);
    out[15] = type == Mode0 ? 0 : type == Mode1 ? 1 : 2;
    if (type == Mode2Form1Xa) out[18] = out[22] = 0x08; // subheader: data, form 1
    memcpy(out + (type == Mode2Form1Xa ? 24 : 16), in, Payload[type]);
    for (uint16_t i = 12, lfsr = 1; scramble && i < Raw; ++i)
        for (int b = 0; b < 8; ++b) {
            out[i] ^= uint8_t((lfsr & 1) << b);
            lfsr = uint16_t(lfsr >> 1 | ((lfsr ^ lfsr >> 1) & 1) << 14);
        }
    return true;
}

// ---- SCSI ---------------------------------------------------------------------------------------
enum : int32_t { ScsiInvalidParameters = 4, ScsiCheckSense = 5 };
struct Scsi : Obj {
    int drive;
    std::vector<uint8_t> sense;
    Scsi(int d) : Obj("ScsiInterface"), drive(d) {}
};
bool check_condition(Scsi* s, uint8_t key, uint8_t asc, uint8_t ascq)
{
    s->sense.assign(18, 0);
    s->sense[0] = 0x70, s->sense[2] = key, s->sense[7] = 10, s->sense[12] = asc, s->sense[13] = ascq;
    return fail(s, FacDevice, ScsiCheckSense, "check condition");
}

} // namespace

// ---- erase and format ---------------------------------------------------------------------------
STUB_EXPORT int32_t Device_erase(void* p, int32_t quick) { return erase(p, quick ? 1 : 0); }
STUB_EXPORT int32_t Device_eraseEx(void* p, int32_t type) { return erase(p, type); }
BURNER_DBL_GET(Device, eraseProgress)
BURNER_DBL_GET(Device, formatProgress)

// FormatType flags: CD-RW quick (0), DVD-RW (0x01-0x08), DVD+RW (0x10-0x40), DVD-RAM (0x80, 0x100).
STUB_EXPORT int32_t Device_format(void* p, int32_t type, uint32_t blocks, int32_t waitForBackground)
{
    std::lock_guard<std::recursive_mutex> lock(drives_mutex());
    Disc d;
    if (!rewritable(p, d, CannotFormatIncompatibleMedium)) return false;
    int32_t fits = d.profile == CdRw ? 0 : d.profile == 0x13 || d.profile == 0x14 ? 0x0F : d.profile == 0x12 ? 0x180 : profile_dvd(d.profile) ? 0x70 : -1;
    if (fits < 0 || (type ? !(type & fits) : fits != 0))
        return fail(p, FacDevice, InvalidFormatType, "format type " + std::to_string(type) + " does not fit " + profile_name(d.profile));
    return format(p, d);
}

STUB_EXPORT int32_t Device_formatBD(void* p, int32_t type, int32_t subType, void* params)
{
    std::lock_guard<std::recursive_mutex> lock(drives_mutex());
    Disc d;
    if (!disc_of(p, d)) return false;
    if (d.profile != BdRe) return fail(p, FacDevice, NotBDFormattable, std::string(profile_name(d.profile)) + " cannot be formatted as BD");
    return format(p, d);
}

STUB_EXPORT double Device_bgFormatProgress(void* p) { Disc d; return disc_of(p, d) && d.formatted ? 100 : 0; }
STUB_EXPORT int32_t Device_bgFormatStatus(void* p) { Disc d; return disc_of(p, d) && d.formatted ? 3 : 0; } // Completed / NotFormatted

// ---- low-level writing --------------------------------------------------------------------------
STUB_EXPORT int32_t Device_startCDSession(void* p, int32_t simulate, void* session, int32_t writeMethod, int32_t closeSession, int32_t closeDisc)
{
    return start_session(p, 0, simulate, session, closeSession, closeDisc);
}
STUB_EXPORT int32_t Device_endCDSession(void* p)
{
    Writer* w = writer(p);
    return end_session(p, w && w->closeSession, w && w->closeDisc);
}
STUB_EXPORT int32_t Device_startCDTrack(void* p, void* track) { return start_track(p, track && get_int(track, "type") == Audio); }
STUB_EXPORT int32_t Device_endCDTrack(void* p, int32_t closeTrack) { return end_track(p, closeTrack); }
STUB_EXPORT int32_t Device_startDVDSession(void* p, int32_t simulate, int32_t writeMethod, int32_t closeDisc)
{
    return start_session(p, 1, simulate, nullptr, true, closeDisc);
}
STUB_EXPORT int32_t Device_endDVDSession(void* p, int32_t closeSession)
{
    Writer* w = writer(p);
    return end_session(p, closeSession, w && w->closeDisc);
}
STUB_EXPORT int32_t Device_startDVDTrack(void* p, uint32_t blocks) { return start_track(p, false); }
STUB_EXPORT int32_t Device_endDVDTrack(void* p, int32_t closeTrack) { return end_track(p, closeTrack); }
STUB_EXPORT int32_t Device_startBDSession(void* p) { return start_session(p, 2, false, nullptr, true, false); }
STUB_EXPORT int32_t Device_endBDSession(void* p, int32_t closeSession, int32_t closeDisc) { return end_session(p, closeSession, closeDisc); }
STUB_EXPORT int32_t Device_startBDTrack(void* p, uint32_t blocks) { return start_track(p, false); }
STUB_EXPORT int32_t Device_endBDTrack(void* p, int32_t closeTrack) { return end_track(p, closeTrack); }

struct OutputBuffer { uint8_t* buffer1; uint32_t buffer1SizeInBlocks; uint8_t* buffer2; uint32_t buffer2SizeInBlocks; uint32_t blockSize; };
STUB_EXPORT int32_t Device_lockOutputBufferEx(void* p, uint32_t blocks, OutputBuffer* b)
{
    Writer* w = writer(p);
    if (!w || !w->trackOpen) return fail(p, FacDevice, DeviceNoActiveSession, "no track was started");
    w->locked.assign(size_t(blocks) * w->blockSize, 0);
    *b = OutputBuffer{ w->locked.data(), blocks, nullptr, 0, uint32_t(w->blockSize) };
    return ok(p);
}
// Appends the first `blocks` locked blocks to the track (Ex: writes them at discAddress).
STUB_EXPORT void Device_unlockOutputBufferEx(void* p, uint32_t blocks, int32_t discAddress)
{
    Writer* w = writer(p);
    if (!w || !w->trackOpen) return;
    blocks = std::min<uint32_t>(blocks, uint32_t(w->locked.size() / w->blockSize));
    write_at(p, discAddress, w->locked.data(), blocks, w->blockSize);
    w->locked.clear();
}
STUB_EXPORT void Device_unlockOutputBuffer(void* p, uint32_t blocks)
{
    Writer* w = writer(p);
    if (w) Device_unlockOutputBufferEx(p, blocks, w->trackStart + int32_t(w->data.size() / w->blockSize));
}
STUB_EXPORT void Device_clearOutputBuffer(void* p) { if (Writer* w = writer(p)) w->locked.clear(); }

STUB_EXPORT int32_t Device_writeData(void* p, int32_t lba, const uint8_t* data, int32_t blocks, int32_t blockSize)
{
    if (blocks <= 0 || blockSize <= 0) return fail(p, FacDevice, DeviceInvalidParameters, "nothing to write");
    return write_at(p, lba, data, uint32_t(blocks), blockSize);
}

STUB_EXPORT int32_t Device_reserveTrack(void* p, uint32_t blocks) { return reserve(p, blocks); }
STUB_EXPORT int32_t Device_reserveTrackLBA(void* p, uint32_t endLba) { return reserve(p, int64_t(endLba) - next_writable(load_disc(drive_of(p))) + 1); }

// The track is numbered from 0 here, as Device.CloseTrack documents it (1 is the disc's track 2).
STUB_EXPORT int32_t Device_closeTrack(void* p, uint16_t number)
{
    std::lock_guard<std::recursive_mutex> lock(drives_mutex());
    Disc d;
    if (!disc_of(p, d)) return false;
    for (Track& t : d.tracks)
        if (t.number == number + 1) return t.closed = true, save_disc(d), true;
    return fail(p, FacDevice, DeviceInvalidParameters, "no track " + std::to_string(number));
}
STUB_EXPORT int32_t Device_closeLastSession(void* p)
{
    std::lock_guard<std::recursive_mutex> lock(drives_mutex());
    Disc d;
    if (!disc_of(p, d)) return false;
    if (d.blank()) return fail(p, FacDevice, ProgramAreaEmpty, "the disc is blank");
    d.sessionOpen = false;
    for (Track& t : d.tracks) t.closed = true;
    save_disc(d);
    return true;
}
STUB_EXPORT int32_t Device_closeDisc(void* p)
{
    std::lock_guard<std::recursive_mutex> lock(drives_mutex());
    if (!Device_closeLastSession(p)) return false;
    Disc d = load_disc(drive_of(p));
    d.closed = true;
    save_disc(d);
    return true;
}
STUB_EXPORT int32_t Device_flush(void* p) { Disc d; return disc_of(p, d); }
STUB_EXPORT int32_t Device_enableMCN(void* p) { set_int(p, "mcnEnabled", 1); return ok(p); }
STUB_EXPORT int32_t Device_disableMCN(void* p) { set_int(p, "mcnEnabled", 0); return ok(p); }

// ---- low-level reading --------------------------------------------------------------------------
STUB_EXPORT void* CreateTrackBuffer(int32_t blockSize, uint32_t maxBlocks) { return new TrackBuffer(blockSize, maxBlocks); }
STUB_EXPORT int32_t TrackBuffer_maxBlocks(void* p) { return static_cast<TrackBuffer*>(p)->maxBlocks; }
STUB_EXPORT int32_t TrackBuffer_blocks(void* p) { return static_cast<TrackBuffer*>(p)->blocks; }
STUB_EXPORT int32_t TrackBuffer_blockSize(void* p) { return static_cast<TrackBuffer*>(p)->blockSize; }
STUB_EXPORT uint8_t* TrackBuffer_buffer(void* p) { return static_cast<TrackBuffer*>(p)->buffer.data(); }

STUB_EXPORT int32_t Device_readData(void* p, void* buffer, int32_t lba, int32_t blocks) { return read_into(p, buffer, lba, blocks, false); }
STUB_EXPORT int32_t Device_readAudio(void* p, void* buffer, int32_t lba, int32_t blocks) { return read_into(p, buffer, lba, blocks, true); }

// Raw blocks: 2352 bytes (data blocks as Mode 1 sectors), then the 96 sub-channel bytes when asked.
STUB_EXPORT int32_t Device_rawCDRead(void* p, int32_t lba, int32_t format, uint32_t blockSize, uint8_t* buffer, uint32_t count, uint32_t* read)
{
    *read = 0;
    Disc d;
    if (!disc_of(p, d)) return false;
    if (blockSize != uint32_t(format ? Raw + SubChannel : Raw) || !buffer) return fail(p, FacDevice, DeviceInvalidParameters, "raw blocks are 2352 bytes, 2448 with a sub-channel");
    std::vector<uint8_t> block;
    int32_t size = 0;
    for (; *read < count; ++*read) {
        int32_t at = lba + int32_t(*read);
        const Track* t = track_at(d, at);
        if (!t || !read_blocks(d, at, 1, block, &size)) break;
        uint8_t* out = buffer + size_t(*read) * blockSize;
        if (t->audio) memcpy(out, block.data(), Raw);
        else encode(Mode1, at, false, out, block.data(), uint32_t(block.size()));
        if (format) sub_channel(*t, at, format == 2, out + Raw);
    }
    return *read ? ok(p) : fail(p, FacDevice, DeviceLbaOutOfRange, "no track holds LBA " + std::to_string(lba));
}

// The Q sub-channel of a raw block as Device_rawCDRead gives it (2352 bytes, then the sub-channel).
STUB_EXPORT void* Device_createQSubChannel(void* p, int32_t format, const uint8_t* raw)
{
    if (!format || !raw) return fail(p, FacDevice, DeviceInvalidParameters, "no sub-channel data"), nullptr;
    uint8_t q[12] = {};
    for (int i = 0; i < SubChannel; ++i)
        if (format == 2) q[i / 8] |= uint8_t((raw[Raw + i] >> 6 & 1) << (7 - i % 8));
    if (format != 2) memcpy(q, raw + Raw + 12, 12);
    if (q_crc(q) != (q[10] << 8 | q[11])) return fail(p, FacDevice, InvalidQSubChannelCRC, "the Q sub-channel CRC does not match"), nullptr;
    Obj* s = make("QSubChannel");
    set_int(s, "format", q[0] & 15);
    set_int(s, "control", q[0] >> 4);
    if ((q[0] & 15) == 1) {
        set_int(s, "trackNumber", unbcd(q[1]));
        set_int(s, "indexNumber", unbcd(q[2]));
        set_int(s, "relativeAddress", frames(q + 3));
        set_int(s, "absoluteAddress", frames(q + 7) - 150);
    }
    ok(p);
    return s;
}
BURNER_INT_GET(QSubChannel, int32_t, format)
BURNER_INT_GET(QSubChannel, uint8_t, control)
BURNER_INT_GET(QSubChannel, int32_t, trackNumber)
BURNER_INT_GET(QSubChannel, int32_t, indexNumber)
BURNER_INT_GET(QSubChannel, int32_t, relativeAddress)
BURNER_INT_GET(QSubChannel, int32_t, absoluteAddress)
BURNER_STR_GET(QSubChannel, mcn)
BURNER_STR_GET(QSubChannel, isrc)

STUB_EXPORT int32_t Device_detectTrackType(void* p, int32_t lba, int32_t blocksToScan)
{
    Disc d;
    if (!disc_of(p, d)) return TrackError;
    const Track* t = track_at(d, lba);
    if (!t) return fail(p, FacDevice, DeviceLbaOutOfRange, "no track holds LBA " + std::to_string(lba)), TrackError;
    return t->audio ? Audio : Mode1;
}

// A session's layout: its tracks (index 1 at the track start with an index scan), the MCN and, as its
// next session, the layout of the session after it.
STUB_EXPORT void* Device_readCDSessionLayout(void* p, uint8_t session, int32_t indexScan, int32_t fastScan, int32_t fastScanBlocks)
{
    Disc d;
    if (!disc_of(p, d)) return nullptr;
    if (!profile_cd(d.profile) || session < 1 || session > session_count(d))
        return fail(p, FacDevice, InvalidCDSession, "no CD session " + std::to_string(session)), nullptr;
    Obj* s = make("CDSession");
    bool audio = true;
    for (const Track& t : d.tracks) {
        if (t.session != session) continue;
        Obj* c = make("CDTrack");
        set_int(c, "pregapStart", t.start);
        set_int(c, "start", t.start);
        set_int(c, "end", t.start + t.blocks - 1);
        set_int(c, "postgapEnd", t.start + t.blocks - 1);
        set_int(c, "type", t.audio ? Audio : Mode1);
        if (indexScan) child(c, "indexes", "CDIndexList")->values.push_back(t.start);
        list_add(child(s, "tracks", "CDTrackList"), c);
        stub::ref_release(c);
        audio = audio && t.audio;
    }
    set_int(s, "type", audio ? 0 : 1); // SessionType Cdda / CdRom
    std::vector<uint8_t> mcn;
    if (stub::read_file(disc_file(d, "mcn"), mcn)) set_str8(s, "mcn", std::string(mcn.begin(), mcn.end()));
    if (session < session_count(d)) {
        void* next = Device_readCDSessionLayout(p, uint8_t(session + 1), indexScan, fastScan, fastScanBlocks);
        set_obj(s, "nextSession", next);
        stub::ref_release(next);
    }
    return s;
}

// ---- CDSector -----------------------------------------------------------------------------------
STUB_EXPORT void* CreateCDSector() { return make("CDSector"); }
STUB_EXPORT int32_t CDSector_encodeRawCDBlock(void* p, int32_t type, int32_t lba, int32_t scramble, uint8_t* out, const uint8_t* in, uint32_t size)
{
    return encode(type, lba, scramble, out, in, size);
}
// Audio without the sync pattern; else the mode byte (and the Mode 2 subheader's form bit).
STUB_EXPORT int32_t CDSector_getTrackType(void* p, const uint8_t* data, int32_t blockSize)
{
    static const uint8_t sync[12] = { 0, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0 };
    if (blockSize < Raw) return TrackError;
    if (memcmp(data, sync, 12)) return Audio;
    return data[15] == 0 ? Mode0 : data[15] == 1 ? Mode1 : data[15] != 2 ? TrackError : data[18] & 0x20 ? Mode2Form2 : Mode2Form1;
}

// ---- SCSI ---------------------------------------------------------------------------------------
STUB_EXPORT void* Device_createScsiInterface(void* p)
{
    Scsi* s = new Scsi(drive_of(p));
    set_str(s, "vendor", get_str(p, "vendor"));
    set_str(s, "product", get_str(p, "productId"));
    set_str(s, "revision", get_str(p, "revision"));
    return s;
}

STUB_EXPORT int32_t ScsiInterface_sendCommand(void* p, const uint8_t* cdb, int32_t length, int32_t direction,
                                              uint8_t* buffer, uint32_t size, int32_t timeout)
{
    Scsi* s = static_cast<Scsi*>(p);
    s->sense.clear();
    if (!cdb || (length != 6 && length != 10 && length != 12)) return fail(p, FacDevice, ScsiInvalidParameters, "a CDB is 6, 10 or 12 bytes");
    if (cdb[0] == 0x00) // TEST UNIT READY
        return load_disc(s->drive).present() ? ok(p) : check_condition(s, 0x02, 0x3A, 0x00);
    if (cdb[0] == 0x12 && buffer) { // INQUIRY: MMC device, vendor, product, revision
        uint8_t data[36] = { 0x05, 0x80, 0x05, 0x32, 31 };
        std::string id = str8(p, "vendor"), product = str8(p, "product"), revision = str8(p, "revision");
        id.resize(8, ' '), product.resize(16, ' '), revision.resize(4, ' ');
        memcpy(data + 8, (id + product + revision).data(), 28);
        memcpy(buffer, data, std::min<uint32_t>(size, 36));
        return ok(p);
    }
    return check_condition(s, 0x05, 0x20, 0x00); // ILLEGAL REQUEST, invalid command operation code
}

STUB_EXPORT int32_t ScsiInterface_getSense(void* p, BufferData* b)
{
    Scsi* s = static_cast<Scsi*>(p);
    b->buffer = s->sense.data();
    b->bufferSizeInBytes = uint32_t(s->sense.size());
    return !s->sense.empty();
}
