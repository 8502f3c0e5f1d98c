// Stand-in for the AVBlocks engine (libSolteLinAVBlocksNative.so), not the engine: the entry points only
// the clr4 wrapper (SolteLin.AVBlocks.clr4) calls. MediaInfo's socket model, end of stream and the
// input-change callback of the Transcoder, video buffer sizes, VideoStreamInfo parameters, and the
// hardware: one simulated encoder device, listed while its vendor's HwConfig switch is on.
#include "avblocks.h"

using namespace avb;

namespace {

// HwVendor, HwCodecType, HwEngine and HwApi values (SolteLin.AVBlocks.clr4 HwEnums.cs)
enum : int32_t { VendorNone = 0, VendorIntel = 1 };
enum : int32_t { CodecH264Encoder = 1, EngineQuickSync = 1, ApiIntelMedia = 1 };
enum : int32_t { ColorYV12 = 1, ColorNV12, ColorYUY2, ColorUYVY, ColorYUV411, ColorYUV420, ColorYUV422, ColorYUV444,
                 ColorY411, ColorY41P, ColorBGR32, ColorBGR24, ColorBGR565, ColorBGR555, ColorBGR444, ColorGRAY,
                 ColorYUV420A, ColorYUV422A, ColorYUV444A, ColorYVU9 };   // ColorFormat

// HwConfig switches: IntelMedia, Nvenc, AmdOpenVideo, AmdMft; all on by default
std::atomic<int32_t> hwConfig[4] = {{1}, {1}, {1}, {1}};

struct HwCodec : RefObject { std::string name; int32_t type = 0, engine = 0, api = 0; };
using HwCodecList = List<HwCodec>;
struct HwDevice : RefObject {
    std::string name;
    int64_t id = 0;
    int32_t vendor = VendorNone;
    Ref<HwCodecList> codecs = make<HwCodecList>();
};
using HwDeviceList = List<HwDevice>;
struct Hardware : RefObject { Ref<HwDeviceList> devices = make<HwDeviceList>(); };

} // namespace

// ---- hardware config and enumeration ----
STUB_EXPORT int32_t HwConfigIntelMedia() { return hwConfig[0]; }
STUB_EXPORT void HwConfigSetIntelMedia(int32_t on) { hwConfig[0] = on != 0; }
STUB_EXPORT int32_t HwConfigNvenc() { return hwConfig[1]; }
STUB_EXPORT void HwConfigSetNvenc(int32_t on) { hwConfig[1] = on != 0; }
STUB_EXPORT int32_t HwConfigAmdOpenVideo() { return hwConfig[2]; }
STUB_EXPORT void HwConfigSetAmdOpenVideo(int32_t on) { hwConfig[2] = on != 0; }
STUB_EXPORT int32_t HwConfigAmdMft() { return hwConfig[3]; }
STUB_EXPORT void HwConfigSetAmdMft(int32_t on) { hwConfig[3] = on != 0; }
STUB_EXPORT void HwConfigResetDefault() { for (auto& c : hwConfig) c = 1; }

STUB_EXPORT Hardware* AVBlocksCreateHardware() { return new Hardware; }
STUB_EXPORT void Hardware_refresh(Hardware* h, int32_t vendor)
{
    h->devices->items.clear();
    // the simulated Intel QuickSync encoder (IntelMedia switch)
    if (!hwConfig[0] || (vendor != VendorNone && vendor != VendorIntel)) return;
    Ref<HwDevice> d = make<HwDevice>();
    d->name = "SolteLin SimEncoder";
    d->id = 1;
    d->vendor = VendorIntel;
    Ref<HwCodec> c = make<HwCodec>();
    c->name = "SolteLin SimEncoder H.264";
    c->type = CodecH264Encoder;
    c->engine = EngineQuickSync;
    c->api = ApiIntelMedia;
    d->codecs->add(c.get());
    h->devices->add(d.get());
}
STUB_EXPORT HwDeviceList* Hardware_devices(Hardware* h) { return h->devices.get(); }
STUB_EXPORT int32_t HwDeviceList_count(HwDeviceList* l) { return l ? l->count() : 0; }
STUB_EXPORT HwDevice* HwDeviceList_at(HwDeviceList* l, int32_t i) { return l ? l->at(i) : nullptr; }
STUB_EXPORT const char* HwDevice_name(HwDevice* d) { return d->name.c_str(); }
STUB_EXPORT int64_t HwDevice_ID(HwDevice* d) { return d->id; }
STUB_EXPORT int32_t HwDevice_vendor(HwDevice* d) { return d->vendor; }
STUB_EXPORT HwCodecList* HwDevice_codecs(HwDevice* d) { return d->codecs.get(); }
STUB_EXPORT int32_t HwCodecList_count(HwCodecList* l) { return l ? l->count() : 0; }
STUB_EXPORT HwCodec* HwCodecList_at(HwCodecList* l, int32_t i) { return l ? l->at(i) : nullptr; }
STUB_EXPORT const char* HwCodec_name(HwCodec* c) { return c->name.c_str(); }
STUB_EXPORT int32_t HwCodec_engine(HwCodec* c) { return c->engine; }
STUB_EXPORT int32_t HwCodec_codecType(HwCodec* c) { return c->type; }
STUB_EXPORT int32_t HwCodec_api(HwCodec* c) { return c->api; }

// ---- Transcoder ----
STUB_EXPORT void Transcoder_setInputChangeCallback(Transcoder* t, InputChangeFn cb, void* param)
{
    t->inputChange = cb;
    t->inputChangeParam = param;
}
STUB_EXPORT int32_t Transcoder_endOfStream(Transcoder* t, int32_t index) { return t->endOfStream(index); }

// ---- MediaInfo (clr4 model: input and output sockets, samples pushed to an input) ----
STUB_EXPORT MediaSocketList* MediaInfo_inputs(MediaInfo* m) { return m->inputs.get(); }
STUB_EXPORT MediaSocketList* MediaInfo_outputs(MediaInfo* m) { return m->outputs.get(); }
STUB_EXPORT int32_t MediaInfo_open(MediaInfo* m)
{
    int32_t ok = m->load();
    for (auto& in : m->inputs->items) in->hasStream = false;   // the stream's delegates may be collected after the call
    return ok;
}
STUB_EXPORT int32_t MediaInfo_pushSample(MediaInfo* m, int32_t index, MediaSample* s)
{
    if (!m->inputs->at(index))
        return m->error.fail(FacCodec, CodecInvalidParams, "No input socket with this index", "", "MediaInfo");
    if (!s) return m->push(nullptr, 0);
    MediaBuffer* b = s->buffer.get();
    if (!b || !b->size) return true;
    bool ok = m->push(b->data(), b->size);
    b->offset = b->size = 0;   // consumed: the bytes were copied
    return ok;
}
STUB_EXPORT int32_t MediaInfo_pull(MediaInfo* m, int32_t* outputIndex, MediaSample*)
{
    *outputIndex = -1;
    return m->error.fail(FacCodec, CodecInvalidOperation, "MediaInfo gives no samples", "", "MediaInfo");
}
STUB_EXPORT int32_t MediaInfo_endOfStream(MediaInfo* m, int32_t index)
{
    if (!m->inputs->at(index))
        return m->error.fail(FacCodec, CodecInvalidParams, "No input socket with this index", "", "MediaInfo");
    return m->push(nullptr, 0);
}
STUB_EXPORT int32_t MediaInfo_flush(MediaInfo* m) { return m->ended || m->push(nullptr, 0); }
STUB_EXPORT void MediaInfo_close(MediaInfo* m)
{
    m->pushed.clear();
    m->ended = m->ready = false;
}

// ---- MediaSample: frame size of an uncompressed video picture ----
STUB_EXPORT int32_t MediaSample_videoBufferSizeInBytes(MediaSample*, int32_t width, int32_t height, int32_t colorFormat)
{
    int64_t pixels = int64_t(width) * height;
    switch (colorFormat) {
    case ColorYV12: case ColorNV12: case ColorYUV420: case ColorYUV411: case ColorY411: case ColorY41P:
        return int32_t(pixels * 3 / 2);
    case ColorYUY2: case ColorUYVY: case ColorYUV422: case ColorBGR565: case ColorBGR555: case ColorBGR444:
        return int32_t(pixels * 2);
    case ColorYUV444: case ColorBGR24: case ColorYUV422A: return int32_t(pixels * 3);
    case ColorBGR32: case ColorYUV444A: return int32_t(pixels * 4);
    case ColorYUV420A: return int32_t(pixels * 5 / 2);
    case ColorGRAY: return int32_t(pixels);
    case ColorYVU9: return int32_t(pixels * 9 / 8);
    default: return 0;
    }
}

// ---- parameters with a VideoStreamInfo value ----
STUB_EXPORT Parameter* AVBlocksCreateVideoStreamInfoParameter() { return new Parameter(ParamVideoStreamInfo); }
STUB_EXPORT void VideoStreamInfoParameter_setVideoStreamInfo(Parameter* p, StreamInfo* si) { p->videoInfo = Ref<StreamInfo>(si); }
