// Stand-in for the AVBlocks engine (libSolteLinAVBlocksNative.so), not the engine: reading inputs,
// MediaInfo (a WAV header gives one audio stream, anything else one data stream) and the presets
// (a socket whose container and pins follow the parts of the preset id). No format is decoded.
#include "avblocks.h"
#include <cstring>
#include <cstdlib>

using namespace avb;

namespace {

uint32_t le32(const uint8_t* p) { return p[0] | p[1] << 8 | p[2] << 16 | uint32_t(p[3]) << 24; }
uint16_t le16(const uint8_t* p) { return uint16_t(p[0] | p[1] << 8); }

// RIFF INFO ids of the metadata attributes the stand-in reads and writes (Meta.* names)
const char* const infoIds[][2] = {
    {"INAM", "Title"}, {"IART", "LeadArtist"}, {"IPRD", "Album"}, {"ICMT", "Comment"},
    {"ICRD", "Date"}, {"IGNR", "Genre"}, {"ICOP", "Copyright"},
};

void read_info(const uint8_t* p, size_t n, Metadata& md)
{
    for (size_t at = 0; at + 8 <= n;) {
        size_t len = std::min<size_t>(le32(p + at + 4), n - at - 8);
        const char* body = reinterpret_cast<const char*>(p + at + 8);
        if (!memcmp(p + at, "IPIC", 4)) {   // the stand-in's picture: mime\0description\0type(4) data
            Ref<MetaPicture> pic = make<MetaPicture>();
            size_t m = strnlen(body, len), d = m + 1 < len ? strnlen(body + m + 1, len - m - 1) : 0;
            size_t head = m + d + 2 + 4;
            if (head <= len) {
                pic->mimeType.assign(body, m);
                pic->description.assign(body + m + 1, d);
                pic->pictureType = int32_t(le32(p + at + 8 + m + d + 2));
                pic->data.assign(p + at + 8 + head, p + at + 8 + len);
                md.pictures->add(pic.get());
            }
        }
        for (auto& id : infoIds)
            if (!memcmp(p + at, id[0], 4)) {
                Ref<MetaAttribute> a = make<MetaAttribute>();
                a->name = id[1];
                a->value.assign(body, strnlen(body, len));
                md.attributes->add(a.get());
            }
        at += 8 + len + (len & 1);
    }
}

} // namespace

namespace avb {

Probe probe(const uint8_t* d, size_t n, bool final)
{
    Probe p;
    bool riff = n >= 12 && !memcmp(d, "RIFF", 4) && !memcmp(d + 8, "WAVE", 4);
    if (riff) {
        const uint8_t* fmt = nullptr;
        for (size_t at = 12; at + 8 <= n;) {
            size_t len = le32(d + at + 4);
            if (!memcmp(d + at, "fmt ", 4) && at + 8 + 16 <= n) fmt = d + at + 8;
            if (!memcmp(d + at, "data", 4)) {
                p.dataStart = at + 8;
                p.dataSize = std::min(len, n - p.dataStart);
                if (!final) p.dataSize = len;
            }
            if (!memcmp(d + at, "LIST", 4) && len >= 4 && at + 12 <= n && !memcmp(d + at + 8, "INFO", 4))
                read_info(d + at + 12, std::min(len, n - at - 8) - 4, *p.metadata);
            at += 8 + len + (len & 1);
        }
        if (fmt && p.dataStart) {
            Ref<StreamInfo> si(new StreamInfo(MediaAudio), true);
            int32_t format = le16(fmt), channels = le16(fmt + 2), rate = int32_t(le32(fmt + 4));
            p.byteRate = int32_t(le32(fmt + 8));
            si->streamType = StLPCM;
            si->channels = channels;
            si->sampleRate = rate;
            si->bytesPerFrame = le16(fmt + 12);
            si->bitsPerSample = le16(fmt + 14);
            si->pcmFlags = format == 3 ? PcmFloat : si->bitsPerSample == 8 ? PcmUnsigned : 0;
            si->channelLayout = channels == 1 ? 0x4 : channels == 2 ? 0x3 : 0;
            si->bitrate = p.byteRate * 8;
            si->bitrateMode = BitrateCBR;
            si->duration = p.byteRate > 0 ? double(p.dataSize) / p.byteRate : 0;
            p.info = si;
            p.streamType = StWave;
            p.complete = true;
            return p;
        }
    }
    bool maybeRiff = n < 12 && !memcmp(d, "RIFF", std::min<size_t>(n, 4));
    if (n == 0 || (!final && (riff || maybeRiff))) return p;   // wait for more bytes
    p.info = Ref<StreamInfo>(new StreamInfo(MediaData), true);
    p.dataSize = n;
    p.complete = true;
    return p;
}

std::vector<uint8_t> info_chunk(const Metadata& md)
{
    std::vector<uint8_t> out;
    auto put32 = [&](uint32_t v) { for (int i = 0; i < 4; ++i) out.push_back(uint8_t(v >> 8 * i)); };
    auto sub = [&](const char* id, const std::string& body) {
        out.insert(out.end(), id, id + 4);
        put32(uint32_t(body.size()));
        out.insert(out.end(), body.begin(), body.end());
        if (body.size() & 1) out.push_back(0);
    };
    for (auto& a : md.attributes->items)
        for (auto& id : infoIds)
            if (a->name == id[1]) sub(id[0], a->value + '\0');
    for (auto& pic : md.pictures->items) {
        std::string body = pic->mimeType + '\0' + pic->description + '\0';
        for (int i = 0; i < 4; ++i) body += char(pic->pictureType >> 8 * i);
        body.append(pic->data.begin(), pic->data.end());
        sub("IPIC", body);
    }
    if (out.empty()) return out;
    std::vector<uint8_t> body;
    body.swap(out);
    out.insert(out.end(), {'L', 'I', 'S', 'T'});
    put32(uint32_t(body.size() + 4));
    out.insert(out.end(), {'I', 'N', 'F', 'O'});
    out.insert(out.end(), body.begin(), body.end());
    return out;
}

Ref<MediaSocket> probe_socket(const Probe& p, const std::string& file)
{
    Ref<MediaSocket> s = make<MediaSocket>();
    s->file = file;
    s->streamType = p.streamType;
    s->metadata = p.metadata;
    if (p.info) {
        Ref<MediaPin> pin = make<MediaPin>();
        pin->streamInfo = Ref<StreamInfo>(new StreamInfo(*p.info), true);
        s->pins->add(pin.get());
    }
    return s;
}

bool Source::open(const MediaSocket& sock, Error& err)
{
    if (!sock.file.empty()) {
        f = fopen(sock.file.c_str(), "rb");
        if (!f) return err.fail(FacCodec, CodecStreamOpen, "Cannot open the input file", sock.file, "Stream");
        fseek(f, 0, SEEK_END); size = ftell(f); fseek(f, 0, SEEK_SET);
        return true;
    }
    if (!sock.hasStream || !sock.stream.read)
        return err.fail(FacCodec, CodecStreamOpen, "The input has neither a file nor a stream", "", "Stream");
    s = &sock.stream;
    if (s->canSeek && s->canSeek(s->context) && s->seek) s->seek(0, s->context);
    size = s->size ? s->size(s->context) : -1;
    return true;
}

int32_t Source::read(uint8_t* buf, int32_t max)
{
    if (f) { size_t got = fread(buf, 1, max, f); return ferror(f) ? -1 : int32_t(got); }
    int32_t got = 0;
    if (!s || !s->read(buf, max, &got, s->context)) return -1;
    return got;
}

void Source::close()
{
    if (f) fclose(f);
    f = nullptr; s = nullptr;
}

bool Sink::open(const MediaSocket& sock, Error& err)
{
    if (!sock.file.empty()) {
        f = fopen(sock.file.c_str(), "wb");
        if (!f) return err.fail(FacCodec, CodecStreamOpen, "Cannot create the output file", sock.file, "Muxer");
        return true;
    }
    s = &sock.stream;
    return true;
}

bool Sink::write(const uint8_t* data, size_t size)
{
    if (f) return fwrite(data, 1, size, f) == size;
    return s && stub::stream_write(*s, data, size);
}

void Sink::close()
{
    if (f) fclose(f);
    f = nullptr; s = nullptr;
}

bool read_all(const MediaSocket& sock, std::vector<uint8_t>& out, Error& err)
{
    Source src;
    if (!src.open(sock, err)) return false;
    out.clear();
    uint8_t buf[65536];
    int32_t got;
    while ((got = src.read(buf, sizeof buf)) > 0) out.insert(out.end(), buf, buf + got);
    src.close();
    if (got < 0) return err.fail(FacCodec, CodecStreamRead, "Cannot read the input", sock.file, "Stream");
    return true;
}

bool MediaInfo::take(const Probe& p, const std::string& file)
{
    Ref<MediaSocket> s = probe_socket(p, file);
    if (!s->streamType) s->streamType = streamType;   // the caller's hint when the format is not known
    outputs->items.clear();
    outputs->add(s.get());
    streams->items.clear();
    for (auto& pin : s->pins->items) streams->add(pin->streamInfo.get());
    metadata = p.metadata;
    streamType = s->streamType;
    streamSubType = s->streamSubType;
    ready = true;
    error.ok();
    return true;
}

bool MediaInfo::load()
{
    for (auto& in : inputs->items) {
        if (in->file.empty() && !in->hasStream) continue;
        std::vector<uint8_t> data;
        if (!read_all(*in, data, error)) return false;
        return take(probe(data.data(), data.size(), true), in->file);
    }
    return error.fail(FacCodec, CodecInvalidOperation, "No input file or stream", "Set an input file or stream", "MediaInfo");
}

bool MediaInfo::push(const uint8_t* data, size_t size)
{
    if (ended) return error.fail(FacCodec, CodecInvalidOperation, "End of stream was already pushed", "", "MediaInfo");
    if (!data) {
        ended = true;
        if (ready) return true;
        if (pushed.empty()) return error.fail(FacCodec, CodecInvalidOperation, "No data was pushed", "", "MediaInfo");
        return take(probe(pushed.data(), pushed.size(), true), "");
    }
    if (ready) return true;
    pushed.insert(pushed.end(), data, data + size);
    Probe p = probe(pushed.data(), pushed.size(), false);
    return p.complete ? take(p, "") : true;
}

} // namespace avb

// ---- MediaInfo (clr2 model; the clr4 entry points are in clr4.cpp) ----
STUB_EXPORT MediaInfo* AVBlocksCreateMediaInfo() { return new MediaInfo; }
STUB_EXPORT Error* MediaInfo_error(MediaInfo* m) { return &m->error; }
STUB_EXPORT int32_t MediaInfo_isReady(MediaInfo* m) { return m->ready; }
STUB_EXPORT int32_t MediaInfo_streamType(MediaInfo* m) { return m->streamType; }
STUB_EXPORT void MediaInfo_setStreamType(MediaInfo* m, int32_t v) { m->streamType = v; }
STUB_EXPORT int32_t MediaInfo_streamSubType(MediaInfo* m) { return m->streamSubType; }
STUB_EXPORT void MediaInfo_setInputFile(MediaInfo* m, const char* f) { m->inputs->at(0)->file = f ? f : ""; }
STUB_EXPORT void MediaInfo_setStreamCallback(MediaInfo* m, const StreamCallback* cb)
{
    MediaSocket* in = m->inputs->at(0);
    in->hasStream = cb != nullptr;
    in->stream = cb ? *cb : StreamCallback{};
}
STUB_EXPORT int32_t MediaInfo_load(MediaInfo* m)
{
    int32_t ok = m->load();
    m->inputs->at(0)->hasStream = false;   // the stream's delegates may be collected after the call
    return ok;
}
STUB_EXPORT StreamInfoEnum* MediaInfo_streams(MediaInfo* m) { return m->streams.get(); }
STUB_EXPORT Metadata* MediaInfo_metadata(MediaInfo* m) { return m->metadata.get(); }
STUB_EXPORT int32_t MediaInfo_push(MediaInfo* m, MediaBuffer* b)
{
    if (!b) return m->push(nullptr, 0);
    bool ok = m->push(b->data(), b->size);
    b->offset = b->size = 0;   // consumed: the bytes were copied
    return ok;
}

// ---- presets: container and pins from the parts of the id, e.g. "mp4.h264.aac", "wav.audiocd" ----
namespace {

struct PresetSpec {
    int32_t container = StUnknown, subType = 0, video = 0, audio = 0, audioSub = 0;
    int32_t width = 0, height = 0, ratioW = 0, ratioH = 0, scan = 1, sampleRate = 0, channels = 2, bits = 0, bitrate = 0;
    double fps = 0;
    bool audioOnly = false;
};

bool read_preset(const std::string& id, PresetSpec& s)
{
    std::vector<std::string> parts;
    std::string cur;
    for (char c : id + ".") {
        if (c != '.' && c != '-') { cur += c; continue; }
        // "23.976p", "59.94i": a number split by the separator
        if (c == '.' && !cur.empty() && strspn(cur.c_str(), "0123456789") == cur.size() && !parts.empty()
            && strspn(parts.back().c_str(), "0123456789x") == parts.back().size()) { cur += c; continue; }
        if (!cur.empty()) parts.push_back(cur);
        cur.clear();
    }
    if (parts.empty()) return false;
    auto setAudio = [&](int32_t t, int32_t sub) { if (!s.audio) { s.audio = t; s.audioSub = sub; } };
    const std::string& first = parts[0];
    s.audioOnly = first == "aac" || first == "mp3" || first == "mp2" || first == "wma" || first == "ogg" || first == "wav";
    for (const std::string& t : parts) {
        int a = 0, b = 0;
        char unit[8] = {};
        if (t == "mp4" || t == "appletv" || t == "ipad" || t == "iphone" || t == "ipod" || t == "android") s.container = StMp4;
        else if (t == "ts") s.container = StMpegTS;
        else if (t == "wav") s.container = StWave;
        else if (t == "webm") s.container = StWebM;
        else if (t == "ogg") s.container = StOgg;
        else if (t == "wma") { s.container = StAsf; setAudio(StWma, 0); }
        else if (t == "dvd") { if (!s.audioOnly) { s.container = StMpegPS; s.video = StMpeg2Video; s.subType = 12; } s.sampleRate = 48000; }
        else if (t == "vcd") { s.container = StMpegPS; s.video = StMpeg1Video; s.subType = 11; setAudio(StMpegAudio, SubMpegAudioLayer2); }
        else if (t == "bdav") { s.container = StMpegTS; s.subType = 5; s.video = StH264; setAudio(StLPCM, 0); }
        else if (t == "h264") s.video = StH264;
        else if (t == "mpeg4") s.video = StMpeg4Video;
        else if (t == "vp8") s.video = StVp8;
        else if (t == "aac") setAudio(StAac, 0);
        else if (t == "mp3") setAudio(StMpegAudio, SubMpegAudioLayer3);
        else if (t == "mp2") setAudio(StMpegAudio, SubMpegAudioLayer2);
        else if (t == "vorbis") setAudio(StVorbis, 0);
        else if (t == "pcm") { setAudio(StLPCM, 0); s.sampleRate = 48000; s.bits = 16; }
        else if (t == "audiocd") { setAudio(StLPCM, 0); s.sampleRate = 44100; s.bits = 16; }
        else if (t == "pal") { s.width = 720; s.height = 576; s.fps = 25; }
        else if (t == "ntsc") { s.width = 720; s.height = 480; s.fps = 29.97; }
        else if (t == "4x3" || t == "16x9") { s.ratioW = t[0] - '0'; s.ratioH = t[0] == '4' ? 3 : 9; if (t[0] == '1') s.ratioW = 16; }
        else if (t == "apple" || t == "phone" || t == "tablet" || t == "fast" || t == "cbr" || t == "pro" || t == "lossless") {}
        else if (sscanf(t.c_str(), "%dx%d%1s", &a, &b, unit) == 2) { s.width = a; s.height = b; }
        else if (sscanf(t.c_str(), "%d%7s", &a, unit) == 2 && !strcmp(unit, "hz")) s.sampleRate = a;
        else if (sscanf(t.c_str(), "%d%7s", &a, unit) == 2 && !strcmp(unit, "kbps")) s.bitrate = a * 1000;
        else if (t[0] == 'q' && t.size() > 1 && strspn(t.c_str() + 1, "0123456789") == t.size() - 1) {}
        else if (t.size() > 1 && (t.back() == 'p' || t.back() == 'i') && strspn(t.c_str(), "0123456789.") == t.size() - 1) {
            double v = atof(t.c_str());
            if (s.height || t.back() == 'i') { s.fps = t.back() == 'i' ? v / 2 : v; if (t.back() == 'i') s.scan = 2; }
            else { s.height = int32_t(v); s.width = (s.height * 16 / 9 + 1) & ~1; }
        }
        else return false;   // not a part of any known preset
    }
    if (s.audioOnly) { s.video = 0; if (s.container == StUnknown) s.container = s.audio; }
    if (s.video && !s.audio) setAudio(s.container == StWebM ? StVorbis : s.container == StMpegPS ? StMpegAudio : StAac, 0);
    return s.container || s.video || s.audio;
}

} // namespace

STUB_EXPORT MediaSocket* AVBlocksCreateMediaSocketFromPreset(const char* preset)
{
    PresetSpec s;
    if (!preset || !read_preset(preset, s)) return nullptr;
    MediaSocket* sock = new MediaSocket;
    sock->streamType = s.container;
    sock->streamSubType = s.subType;
    if (s.video) {
        Ref<MediaPin> pin = make<MediaPin>();
        pin->streamInfo = Ref<StreamInfo>(new StreamInfo(MediaVideo), true);
        StreamInfo& v = *pin->streamInfo;
        v.streamType = s.video;
        v.frameWidth = s.width; v.frameHeight = s.height;
        v.displayRatioWidth = s.ratioW ? s.ratioW : 16; v.displayRatioHeight = s.ratioH ? s.ratioH : 9;
        v.frameRate = s.fps; v.scanType = s.scan; v.colorFormat = 6; // YUV420
        sock->pins->add(pin.get());
    }
    if (s.audio) {
        Ref<MediaPin> pin = make<MediaPin>();
        pin->streamInfo = Ref<StreamInfo>(new StreamInfo(MediaAudio), true);
        StreamInfo& a = *pin->streamInfo;
        a.streamType = s.audio; a.streamSubType = s.audioSub;
        a.sampleRate = s.sampleRate ? s.sampleRate : s.audioOnly ? 44100 : 48000;
        a.channels = s.channels; a.channelLayout = 0x3;
        a.bitsPerSample = s.bits;
        a.bytesPerFrame = s.bits * s.channels / 8;
        a.bitrate = s.bitrate ? s.bitrate : s.bits * s.channels * a.sampleRate;
        a.bitrateMode = s.bitrate || s.bits ? BitrateCBR : 0;
        sock->pins->add(pin.get());
    }
    return sock;
}
