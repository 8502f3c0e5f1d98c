// Stand-in for the SolteLin Burner engine (libSolteLinBurnerNative), not the engine itself:
// AudioCD (write inputs as audio tracks, rip tracks to WAV), AudioInput(List), AudioOutput,
// CDText and its copy on the disc (cdtext.bin), CDSession, CDTrack, CDIndexList, CDMode(List).
// No codec: inputs must already be CD audio (44.1 kHz, 16 bit, stereo PCM, raw or in a WAV file).
#include "burner.h"
#include <algorithm>
#include <cstring>
#include <fstream>
#include <sstream>

using namespace burner;

namespace {

// AudioCDError codes.
enum : int32_t {
    InvalidParameters = 0x04000001, DeviceNotSet = 0x04000003, NoInput = 0x04000004, OutOfSpace = 0x04000005,
    Interrupted = 0x04000006, InputError = 0x04000007, InvalidCDSession = 0x04000008, InvalidTrack = 0x04000009,
    InvalidLba = 0x0400000a, OutputError = 0x0400000b,
};
// AudioCDStatus values.
enum : int32_t { Initializing = 0, InitializingDevice = 2, DecodingAudio = 3, Writing = 4, WritingLeadOut = 5, Reading = 6 };
const int32_t Frame = 2352, MinTrackFrames = 300, Pregap = 150;

// NativeAPI.AudioCDCallback.
struct AudioCDCallback {
    void* context;
    int32_t (*onContinueWrite)(void*);
    int32_t (*onContinueRead)(void*);
    void (*onWriteProgress)(uint32_t current, uint32_t all, void*);
    void (*onReadProgress)(uint32_t current, uint32_t all, void*);
    void (*onWriteStatus)(int32_t status, void*);
    void (*onReadStatus)(int32_t status, void*);
    void (*onWriteTrack)(int32_t track, int32_t percent, void*);
};
#define FIRE(p, f, ...) do { const AudioCDCallback* cb = cbs<AudioCDCallback>(p); if (cb && cb->f) cb->f(__VA_ARGS__, cb->context); } while (0)
bool go_on(void* p, bool write)
{
    const AudioCDCallback* cb = cbs<AudioCDCallback>(p);
    auto f = cb ? (write ? cb->onContinueWrite : cb->onContinueRead) : nullptr;
    return !f || f(cb->context);
}

#pragma pack(push, 1)
struct PCMAudioFormat { int16_t channels; int32_t samplesPerSec; int16_t bitsPerSample; };
#pragma pack(pop)

// AudioInput and AudioOutput: a file path or a managed stream (never closed here).
struct AudioIO : Obj {
    stub::StreamCallback stream{};
    AudioIO(const char* k) : Obj(k) {}
};
AudioIO* io(void* p) { return static_cast<AudioIO*>(p); }

struct CDText : Obj {
    std::vector<uint8_t> raw;
    CDText() : Obj("CDText") {}
};
CDText* text(void* p) { return static_cast<CDText*>(p); }
std::string item_key(int32_t type, int32_t index) { return "item." + std::to_string(type) + "." + std::to_string(index); }

uint32_t le(const uint8_t* b, int n) { uint32_t v = 0; while (n--) v = v << 8 | b[n]; return v; }

// The input's CD audio frames (StartFrame..EndFrame, padded to the minimum track length when
// asked); false with the reason when it cannot be read or is no CD audio.
bool input_frames(void* in, std::vector<uint8_t>& pcm, std::string& why)
{
    std::string path = str8(in, "filePath");
    bool ok = io(in)->stream.read ? stub::stream_read_all(io(in)->stream, pcm) : stub::read_file(path, pcm);
    if (!ok) return why = "cannot read the audio input " + (path.empty() ? std::string("stream") : path), false;
    int32_t channels = int32_t(get_int(in, "channels")), rate = int32_t(get_int(in, "samplesPerSec")), bits = int32_t(get_int(in, "bitsPerSample"));
    if (pcm.size() >= 12 && !memcmp(pcm.data(), "RIFF", 4) && !memcmp(pcm.data() + 8, "WAVE", 4)) {
        size_t at = 12, data = 0, size = 0;
        while (at + 8 <= pcm.size() && !data) {
            uint32_t len = le(&pcm[at + 4], 4);
            if (!memcmp(&pcm[at], "fmt ", 4) && at + 24 <= pcm.size())
                channels = int32_t(le(&pcm[at + 10], 2)), rate = int32_t(le(&pcm[at + 12], 4)), bits = int32_t(le(&pcm[at + 22], 2));
            if (!memcmp(&pcm[at], "data", 4)) data = at + 8, size = std::min<size_t>(len, pcm.size() - data);
            at += 8 + len + (len & 1);
        }
        if (!data) return why = "no data chunk in the WAV input " + path, false;
        pcm.assign(pcm.begin() + data, pcm.begin() + data + size);
    }
    if ((channels || rate || bits) && (channels != 2 || rate != 44100 || bits != 16))
        return why = "the audio input is not 44.1 kHz 16-bit stereo PCM", false;
    int64_t frames = int64_t(pcm.size() + Frame - 1) / Frame, start = get_int(in, "startFrame"), end = get_int(in, "endFrame");
    if (end < 0 || end > frames) end = frames;
    if (start > end) return why = "StartFrame is beyond the end of the audio input", false;
    pcm.resize(size_t(end) * Frame);
    pcm.erase(pcm.begin(), pcm.begin() + size_t(start) * Frame);
    if (get_int(in, "forceMinTrackLength") && pcm.size() < size_t(MinTrackFrames) * Frame) pcm.resize(size_t(MinTrackFrames) * Frame);
    return true;
}

// Every input's frames; on failure the AudioCD error is InputError and errorInput that input.
bool all_inputs(void* p, std::vector<std::vector<uint8_t>>& tracks)
{
    Obj* inputs = child(p, "audioInputs", "AudioInputList");
    if (inputs->items.empty()) return fail(p, FacAudioCD, NoInput, "no audio inputs");
    tracks.assign(inputs->items.size(), {});
    for (size_t i = 0; i < tracks.size(); ++i) {
        std::string why;
        if (!input_frames(inputs->items[i], tracks[i], why)) {
            set_obj(p, "errorInput", inputs->items[i]);
            return fail(p, FacAudioCD, InputError, why);
        }
    }
    return ok(p);
}

// The CD session the inputs make: a 150-frame pregap before the first track, then the tracks.
Obj* session_of(const std::vector<std::vector<uint8_t>>& tracks)
{
    Obj* s = make("CDSession");
    int32_t at = 0;
    for (size_t i = 0; i < tracks.size(); ++i) {
        Obj* t = make("CDTrack");
        int32_t frames = int32_t(tracks[i].size() / Frame);
        set_int(t, "pregapStart", at);
        set_int(t, "start", at += i ? 0 : Pregap);
        set_int(t, "end", at + frames - 1);
        set_int(t, "postgapEnd", at + frames - 1);
        child(t, "indexes", "CDIndexList")->values.push_back(at);
        list_add(child(s, "tracks", "CDTrackList"), t);
        stub::ref_release(t);
        at += frames;
    }
    return s;
}

int32_t session_length(Obj* session)
{
    Obj* tracks = child(session, "tracks", "CDTrackList");
    return tracks->items.empty() ? 0 : int32_t(get_int(tracks->items.back(), "postgapEnd")) + 1;
}

// Writes the samples as a WAV file (44-byte header, then PCM) to the output's stream or file.
bool write_wav(void* out, const std::vector<uint8_t>& pcm)
{
    uint32_t size = uint32_t(pcm.size());
    std::vector<uint8_t> wav(44);
    auto put = [&](size_t at, uint32_t v, int n) { for (int i = 0; i < n; ++i) wav[at + i] = uint8_t(v >> 8 * i); };
    memcpy(&wav[0], "RIFF", 4), put(4, 36 + size, 4), memcpy(&wav[8], "WAVEfmt ", 8), put(16, 16, 4), put(20, 1, 2);
    put(22, 2, 2), put(24, 44100, 4), put(28, 44100 * 4, 4), put(32, 4, 2), put(34, 16, 2), memcpy(&wav[36], "data", 4), put(40, size, 4);
    wav.insert(wav.end(), pcm.begin(), pcm.end());
    if (io(out)->stream.write) return stub::stream_write(io(out)->stream, wav.data(), wav.size());
    return stub::write_file(str8(out, "filePath"), wav.data(), wav.size());
}

// Rips track `number` (when not 0), else lba..lba+blocks (audio blocks of one track), to the output.
bool rip(void* p, int32_t number, int32_t lba, int32_t blocks, void* out)
{
    Obj* dev = get_obj(p, "device");
    if (!dev) return fail(p, FacAudioCD, DeviceNotSet, "the device is not set");
    FIRE(p, onReadStatus, Initializing);
    Disc d = load_disc(drive_of(dev));
    if (!d.present()) return fail(p, FacDevice, DeviceMediumNotPresent, "no disc in drive " + std::to_string(d.drive));
    if (number) {
        const Track* t = find_track(d, number);
        if (!t || !t->audio) return fail(p, FacAudioCD, InvalidTrack, "no audio track " + std::to_string(number));
        lba = t->start, blocks = t->blocks;
    }
    std::vector<uint8_t> pcm, chunk;
    FIRE(p, onReadStatus, Reading);
    for (int32_t done = 0, bs = 0; done < blocks; done += int32_t(chunk.size()) / Frame) {
        if (!read_blocks(d, lba + done, std::min(blocks - done, 75), chunk, &bs) || bs != Frame)
            return fail(p, FacAudioCD, InvalidLba, "no audio at LBA " + std::to_string(lba + done));
        pcm.insert(pcm.end(), chunk.begin(), chunk.end());
        FIRE(p, onReadProgress, uint32_t(done + chunk.size() / Frame), uint32_t(blocks));
        if (!go_on(p, false)) return fail(p, FacAudioCD, Interrupted, "reading was interrupted");
    }
    return write_wav(out, pcm) ? ok(p) : fail(p, FacAudioCD, OutputError, "cannot write the audio output");
}

} // namespace

namespace burner {
// Stores the CD-Text with the disc, or removes it for NULL (also used by lowlevel.cpp).
void save_cdtext(const Disc& d, void* t)
{
    if (!t) { std::remove(disc_file(d, "cdtext.bin").c_str()); return; }
    std::ostringstream f;
    f << "language " << get_int(t, "language") << "\ncodePage " << get_int(t, "codePage") << "\nraw " << text(t)->raw.size() << '\n';
    f.write(reinterpret_cast<const char*>(text(t)->raw.data()), text(t)->raw.size());
    for (auto& s : O(t)->strs) {
        std::string v = stub::to_utf8(s.second);
        f << '\n' << s.first << ' ' << v.size() << '\n' << v;
    }
    std::string s = f.str();
    stub::write_file(disc_file(d, "cdtext.bin"), s.data(), s.size());
}
} // namespace burner

// ---- AudioCD ------------------------------------------------------------------------------------
STUB_EXPORT void* CreateAudioCD() { return make("AudioCD"); }
BURNER_SETCALLBACK(AudioCD, AudioCDCallback)
STUB_EXPORT void AudioCD_setDevice(void* p, void* device) { set_obj(p, "device", device); }
BURNER_INT(AudioCD, int32_t, simulateBurn, setSimulateBurn)
BURNER_INT(AudioCD, int32_t, closeDisc, setCloseDisc)
BURNER_INT(AudioCD, int32_t, writeMethod, setWriteMethod)
BURNER_INT(AudioCD, int32_t, audioDecodingMethod, setAudioDecodingMethod)
STUB_EXPORT void AudioCD_setCDText(void* p, void* t) { set_obj(p, "cdText", t); }
STUB_EXPORT void AudioCD_setCDSession(void* p, void* s) { set_obj(p, "cdSession", s); }
BURNER_OBJ_SUB(AudioCD, audioInputs, "AudioInputList")
BURNER_OBJ_GET(AudioCD, errorInput)

STUB_EXPORT int32_t AudioCD_inputLength(void* p, void* input)
{
    if (!input) return fail(p, FacAudioCD, InvalidParameters, "no input"), -1;
    std::vector<uint8_t> pcm;
    std::string why;
    if (!input_frames(input, pcm, why)) return fail(p, FacAudioCD, InputError, why), -1;
    ok(p);
    return int32_t(pcm.size() / Frame);
}

STUB_EXPORT void* AudioCD_createCDSession(void* p)
{
    std::vector<std::vector<uint8_t>> tracks;
    return all_inputs(p, tracks) ? session_of(tracks) : nullptr;
}

// The set CDSession's length, else that of the session the inputs make.
STUB_EXPORT int32_t AudioCD_sessionLength(void* p)
{
    if (Obj* s = get_obj(p, "cdSession")) return session_length(s);
    void* s = AudioCD_createCDSession(p);
    int32_t n = s ? session_length(O(s)) : 0;
    stub::ref_release(s);
    return n;
}

// One audio track per input in one session; a set CDSession gives the tracks' lengths.
STUB_EXPORT int32_t AudioCD_writeToCD(void* p)
{
    set_obj(p, "errorInput", nullptr);
    Obj* dev = get_obj(p, "device");
    if (!dev) return fail(p, FacAudioCD, DeviceNotSet, "the device is not set");
    FIRE(p, onWriteStatus, Initializing);
    std::vector<std::vector<uint8_t>> tracks;
    FIRE(p, onWriteStatus, InitializingDevice);
    Disc d = load_disc(drive_of(dev));
    if (!d.present()) return fail(p, FacDevice, DeviceMediumNotPresent, "no disc in drive " + std::to_string(d.drive));
    if (!profile_cd(d.profile) || d.closed) return fail(p, FacDevice, DeviceIncompatibleMedium, "audio tracks need a writable CD");
    FIRE(p, onWriteStatus, DecodingAudio);
    if (!all_inputs(p, tracks)) return false;
    if (Obj* s = get_obj(p, "cdSession")) {
        Obj* st = child(s, "tracks", "CDTrackList");
        if (st->items.size() != tracks.size()) return fail(p, FacAudioCD, InvalidCDSession, "the CD session's tracks do not match the inputs");
        for (size_t i = 0; i < tracks.size(); ++i)
            tracks[i].resize(size_t(std::max<int64_t>(0, get_int(st->items[i], "end") - get_int(st->items[i], "start") + 1)) * Frame);
    }
    uint32_t all = 0, done = 0;
    for (auto& t : tracks) all += uint32_t(t.size() / Frame);
    if (all > free_blocks(d)) return fail(p, FacAudioCD, OutOfSpace, "the audio tracks do not fit on the disc");
    FIRE(p, onWriteStatus, Writing);
    for (size_t i = 0; i < tracks.size(); ++i) {
        uint32_t n = uint32_t(tracks[i].size() / Frame);
        for (uint32_t at = 0;;) {
            at = std::min(n, at + 75);
            FIRE(p, onWriteProgress, done + at, all);
            FIRE(p, onWriteTrack, int32_t(i + 1), n ? int32_t(100 * at / n) : 100);
            if (!go_on(p, true)) return fail(p, FacAudioCD, Interrupted, "writing was interrupted");
            if (at == n) break;
        }
        done += n;
    }
    FIRE(p, onWriteStatus, WritingLeadOut);
    if (get_int(p, "simulateBurn")) return ok(p);
    std::lock_guard<std::recursive_mutex> lock(drives_mutex());
    d = load_disc(d.drive);
    for (size_t i = 0; i < tracks.size(); ++i) {
        bool last = i + 1 == tracks.size();
        if (!append_track(d, p, true, tracks[i].data(), tracks[i].size(), Frame, last, last && get_int(p, "closeDisc")))
            return false;
    }
    Obj* t = get_obj(p, "cdText");
    save_cdtext(d, t ? t : get_obj(dev, "cdTextForWriting"));
    return ok(p);
}

STUB_EXPORT int32_t AudioCD_readTrackFromCD(void* p, int32_t number, void* out)
{
    if (number <= 0) return fail(p, FacAudioCD, InvalidTrack, "no audio track " + std::to_string(number));
    return rip(p, number, 0, 0, out);
}

STUB_EXPORT int32_t AudioCD_readBlocksFromCD(void* p, int32_t lba, int32_t blocks, void* out)
{
    if (blocks <= 0) return fail(p, FacAudioCD, InvalidLba, "no blocks to read");
    return rip(p, 0, lba, blocks, out);
}

BURNER_LIST_ADD(AudioInputList)
BURNER_LIST_CLEAR(AudioInputList)
BURNER_LIST_INDEXOF(AudioInputList)

// ---- AudioInput, AudioOutput --------------------------------------------------------------------
STUB_EXPORT void* CreateAudioInput() { AudioIO* i = new AudioIO("AudioInput"); set_int(i, "endFrame", -1); return i; }
STUB_EXPORT void AudioInput_setStartFrame(void* p, int32_t v) { set_int(p, "startFrame", v); }
STUB_EXPORT void AudioInput_setEndFrame(void* p, int32_t v) { set_int(p, "endFrame", v); }
STUB_EXPORT void AudioInput_setFullLength(void* p, int32_t v) { set_int(p, "fullLength", v); }
STUB_EXPORT void AudioInput_setFilePath(void* p, const char16_t* s) { set_str(p, "filePath", s); }
STUB_EXPORT void AudioInput_setStorageType(void* p, int32_t v) { set_int(p, "storageType", v); }
STUB_EXPORT void AudioInput_setForceMinTrackLength(void* p, int32_t v) { set_int(p, "forceMinTrackLength", v); }
STUB_EXPORT void AudioInput_setFormat(void* p, PCMAudioFormat f)
{
    set_int(p, "channels", f.channels);
    set_int(p, "samplesPerSec", f.samplesPerSec);
    set_int(p, "bitsPerSample", f.bitsPerSample);
}
STUB_EXPORT void AudioInput_setStream(void* p, const stub::StreamCallback* s, void*) { io(p)->stream = s ? *s : stub::StreamCallback{}; }

STUB_EXPORT void* CreateAudioOutput() { return new AudioIO("AudioOutput"); }
STUB_EXPORT void AudioOutput_setFilePath(void* p, const char16_t* s) { set_str(p, "filePath", s); }
STUB_EXPORT void AudioOutput_setStorageType(void* p, int32_t v) { set_int(p, "storageType", v); }
STUB_EXPORT void AudioOutput_setStream(void* p, const stub::StreamCallback* s, void*) { io(p)->stream = s ? *s : stub::StreamCallback{}; }

// ---- CDText: items per (type, index), language, code page, raw data -----------------------------
STUB_EXPORT void* CreateCDText() { return new CDText(); }
BURNER_INT(CDText, int32_t, language, setLanguage)
BURNER_INT(CDText, int32_t, codePage, setCodePage)
STUB_EXPORT void CDText_setItem(void* p, int32_t type, int32_t index, const char16_t* s) { set_str(p, item_key(type, index).c_str(), s); }
STUB_EXPORT const char16_t* CDText_item(void* p, int32_t type, int32_t index)
{
    auto it = O(p)->strs.find(item_key(type, index));
    return it == O(p)->strs.end() ? nullptr : it->second.c_str();
}
// Items are numbered 0 (the disc) and 1.. (the tracks): one more than the highest index.
STUB_EXPORT int32_t CDText_count(void* p)
{
    int32_t n = 0;
    for (auto& s : O(p)->strs) n = std::max(n, std::stoi(s.first.substr(s.first.rfind('.') + 1)) + 1);
    return n;
}
STUB_EXPORT int32_t CDText_getRawData(void* p, BufferData* b)
{
    b->buffer = text(p)->raw.data();
    b->bufferSizeInBytes = uint32_t(text(p)->raw.size());
    return !text(p)->raw.empty();
}
STUB_EXPORT void CDText_setRawData(void* p, const uint8_t* data, uint16_t size) { text(p)->raw.assign(data, data + size); }

STUB_EXPORT int32_t Device_setCDTextForWriting(void* p, void* t) { set_obj(p, "cdTextForWriting", t); return ok(p); }

// The CD-Text stored with the disc, NULL when it holds none.
STUB_EXPORT void* Device_readCDText(void* p)
{
    Disc d = load_disc(drive_of(p));
    if (!d.present()) return fail(p, FacDevice, DeviceMediumNotPresent, "no disc in drive " + std::to_string(d.drive)), nullptr;
    std::ifstream f(disc_file(d, "cdtext.bin"), std::ios::binary);
    if (!f) return ok(p), nullptr;
    CDText* t = new CDText();
    std::string key;
    int64_t v;
    size_t size;
    f >> key >> v, set_int(t, "language", v);
    f >> key >> v, set_int(t, "codePage", v);
    f >> key >> size, f.get();
    t->raw.resize(size);
    f.read(reinterpret_cast<char*>(t->raw.data()), size);
    while (f >> key >> size) {
        f.get();
        std::string s(size, '\0');
        f.read(&s[0], size);
        set_str8(t, key.c_str(), s);
    }
    ok(p);
    return t;
}

// ---- CDSession, CDTrack, CDIndexList, CDMode(List) ----------------------------------------------
STUB_EXPORT void* CreateCDSession() { return make("CDSession"); }
BURNER_STR(CDSession, mcn, setMcn)
BURNER_INT(CDSession, int32_t, type, setType)
BURNER_OBJ_SUB(CDSession, tracks, "CDTrackList")
BURNER_OBJ(CDSession, nextSession, setNextSession)
STUB_EXPORT void* CDSession_rawPoint(void* p, int32_t point) { return get_obj(p, ("rawPoint" + std::to_string(point)).c_str()); }
STUB_EXPORT void CDSession_setRawPoint(void* p, int32_t point, void* t) { set_obj(p, ("rawPoint" + std::to_string(point)).c_str(), t); }
BURNER_LIST_COUNT(CDTrackList)
BURNER_LIST_AT(CDTrackList, int32_t)
BURNER_LIST_ADD(CDTrackList)
BURNER_LIST_CLEAR(CDTrackList)

STUB_EXPORT void* CreateCDTrack() { return make("CDTrack"); }
BURNER_INT(CDTrack, int32_t, start, setStart)
BURNER_INT(CDTrack, int32_t, end, setEnd)
BURNER_INT(CDTrack, int32_t, pregapStart, setPregapStart)
BURNER_INT(CDTrack, int32_t, postgapEnd, setPostgapEnd)
BURNER_INT(CDTrack, int32_t, type, setType)
BURNER_STR(CDTrack, isrc, setIsrc)
BURNER_OBJ_SUB(CDTrack, indexes, "CDIndexList")
BURNER_OBJ_SUB(CDTrack, modes, "CDModeList")
STUB_EXPORT int32_t CDIndexList_count(void* p) { return int32_t(O(p)->values.size()); }
STUB_EXPORT int32_t CDIndexList_at(void* p, int32_t i) { return i >= 0 && size_t(i) < O(p)->values.size() ? O(p)->values[i] : 0; }
STUB_EXPORT void CDIndexList_add(void* p, int32_t v) { O(p)->values.push_back(v); }
STUB_EXPORT void CDIndexList_clear(void* p) { O(p)->values.clear(); }
BURNER_LIST_COUNT(CDModeList)
BURNER_LIST_AT(CDModeList, int32_t)
BURNER_LIST_ADD(CDModeList)
BURNER_LIST_CLEAR(CDModeList)
STUB_EXPORT void* CreateCDMode() { return make("CDMode"); }
BURNER_INT(CDMode, int32_t, pos, setPos)
BURNER_INT(CDMode, int32_t, type, setType)
