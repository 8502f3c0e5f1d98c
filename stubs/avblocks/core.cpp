// Stand-in for the AVBlocks engine (libSolteLinAVBlocksNative.so), not the engine: library and licence,
// references, ErrorInfo, media buffers and samples, stream infos, parameters, metadata, sockets and pins.
#include "avblocks.h"
#include <cstring>

using namespace avb;

namespace {
template <class T> T* as(void* p) { return static_cast<T*>(p); }
int32_t initCount = 0;
}

// ---- library, licence (never licensed: the stand-in accepts no key) ----
STUB_EXPORT int32_t AVBlocksInitialize() { ++initCount; return 1; }
STUB_EXPORT void AVBlocksShutdown() { if (initCount > 0) --initCount; }
STUB_EXPORT int32_t AVBlocksSetLicense(const char*) { return LicenseDemoBuild; }
STUB_EXPORT int32_t AVBlocksLicenseStatus() { return LicenseDemoBuild; }
STUB_EXPORT int32_t AVBlocksIsLicensed(const char*, const char*) { return 0; }
STUB_EXPORT const char* AVBlocksGetDescription() { return "SolteLin AVBlocks stand-in (no codecs)"; }
STUB_EXPORT int32_t AVBlocksGetMajorVersion() { return 0; }
STUB_EXPORT int32_t AVBlocksGetMinorVersion() { return 1; }
STUB_EXPORT int32_t AVBlocksGetPatchVersion() { return 0; }

STUB_EXPORT void Reference_retain(void* o) { stub::retain(as<RefObject>(o)); }
STUB_EXPORT void Reference_release(void* o) { stub::ref_release(o); }

// ---- factories: each returns a new reference ----
STUB_EXPORT MediaSocket* AVBlocksCreateMediaSocket() { return new MediaSocket; }
STUB_EXPORT MediaPin* AVBlocksCreateMediaPin() { return new MediaPin; }
STUB_EXPORT MediaSample* AVBlocksCreateMediaSample() { return new MediaSample; }
STUB_EXPORT MediaBuffer* AVBlocksCreateMediaBuffer(int32_t capacity)
{
    MediaBuffer* b = new MediaBuffer;
    b->own.resize(capacity > 0 ? capacity : 0);
    return b;
}
STUB_EXPORT StreamInfo* AVBlocksCreateAudioStreamInfo() { return new StreamInfo(MediaAudio); }
STUB_EXPORT StreamInfo* AVBlocksCreateVideoStreamInfo() { return new StreamInfo(MediaVideo); }
STUB_EXPORT StreamInfo* AVBlocksCreateDataStreamInfo() { return new StreamInfo(MediaData); }
STUB_EXPORT Metadata* AVBlocksCreateMetadata() { return new Metadata; }
STUB_EXPORT MetaAttribute* AVBlocksCreateMetaAttribute() { return new MetaAttribute; }
STUB_EXPORT MetaPicture* AVBlocksCreateMetaPicture() { return new MetaPicture; }
STUB_EXPORT ParameterList* AVBlocksCreateParameterList() { return new ParameterList; }
STUB_EXPORT Parameter* AVBlocksCreateIntParameter() { return new Parameter(ParamInt); }
STUB_EXPORT Parameter* AVBlocksCreateFloatParameter() { return new Parameter(ParamFloat); }
STUB_EXPORT Parameter* AVBlocksCreateStringParameter() { return new Parameter(ParamString); }
STUB_EXPORT Parameter* AVBlocksCreateMediaBufferParameter() { return new Parameter(ParamMediaBuffer); }

// ---- ErrorInfo ----
STUB_EXPORT int32_t ErrorInfo_code(Error* e) { return e ? e->code : 0; }
STUB_EXPORT int32_t ErrorInfo_facility(Error* e) { return e ? e->facility : 0; }
STUB_EXPORT const char* ErrorInfo_block(Error* e) { return e ? e->block.c_str() : nullptr; }
STUB_EXPORT const char* ErrorInfo_hint(Error* e) { return e ? e->hint8.c_str() : nullptr; }
STUB_EXPORT const char* ErrorInfo_message(Error* e) { return e ? e->message8.c_str() : nullptr; }

// ---- MediaBuffer ----
STUB_EXPORT uint8_t* MediaBuffer_start(MediaBuffer* b) { return b ? b->start() : nullptr; }
STUB_EXPORT uint8_t* MediaBuffer_data(MediaBuffer* b) { return b ? b->data() : nullptr; }
STUB_EXPORT int32_t MediaBuffer_dataOffset(MediaBuffer* b) { return b ? b->offset : 0; }
STUB_EXPORT int32_t MediaBuffer_dataSize(MediaBuffer* b) { return b ? b->size : 0; }
STUB_EXPORT int32_t MediaBuffer_capacity(MediaBuffer* b) { return b ? b->capacity() : 0; }
STUB_EXPORT int32_t MediaBuffer_freeLinearSpace(MediaBuffer* b) { return b ? b->capacity() - b->offset - b->size : 0; }
STUB_EXPORT int32_t MediaBuffer_external(MediaBuffer* b) { return b && b->ext; }
STUB_EXPORT int32_t MediaBuffer_setData(MediaBuffer* b, int32_t offset, int32_t size)
{
    if (!b || offset < 0 || size < 0 || int64_t(offset) + size > b->capacity()) return 0;
    b->offset = offset; b->size = size;
    return 1;
}
STUB_EXPORT int32_t MediaBuffer_attach(MediaBuffer* b, uint8_t* data, size_t size, int32_t setData)
{
    if (!b) return 0;
    b->own.clear(); b->own.shrink_to_fit();
    b->ext = data; b->extSize = data ? size : 0;
    b->offset = 0; b->size = setData ? int32_t(b->extSize) : 0;
    return 1;
}
STUB_EXPORT uint8_t* MediaBuffer_detach(MediaBuffer* b)
{
    if (!b || !b->ext) return nullptr;
    uint8_t* p = b->ext;
    b->ext = nullptr; b->extSize = 0; b->offset = b->size = 0;
    return p;
}
STUB_EXPORT int32_t MediaBuffer_alloc(MediaBuffer* b, size_t size, int32_t keepData)
{
    if (!b) return 0;
    std::vector<uint8_t> n(size);
    int32_t keep = keepData ? std::min<int32_t>(b->size, int32_t(size)) : 0;
    if (keep) memcpy(n.data(), b->data(), keep);
    b->own.swap(n); b->ext = nullptr; b->extSize = 0;
    b->offset = 0; b->size = keep;
    return 1;
}
STUB_EXPORT void MediaBuffer_free(MediaBuffer* b)
{
    if (!b) return;
    b->own.clear(); b->own.shrink_to_fit();
    b->ext = nullptr; b->extSize = 0; b->offset = b->size = 0;
}
STUB_EXPORT void MediaBuffer_clear(MediaBuffer* b) { if (b) b->offset = b->size = 0; }
STUB_EXPORT void MediaBuffer_normalize(MediaBuffer* b)
{
    if (!b || !b->offset) return;
    memmove(b->start(), b->data(), b->size);
    b->offset = 0;
}
STUB_EXPORT void MediaBuffer_remove(MediaBuffer* b, int32_t n)
{
    if (!b) return;
    n = std::max(0, std::min(n, b->size));
    b->offset += n; b->size -= n;
    if (!b->size) b->offset = 0;
}
STUB_EXPORT int32_t MediaBuffer_append(MediaBuffer* b, const uint8_t* data, size_t size)
{
    if (!b) return 0;
    if (size_t(b->capacity() - b->offset - b->size) < size) {
        if (b->ext) return 0;   // external memory does not grow
        MediaBuffer_normalize(b);
        if (b->own.size() < b->size + size) b->own.resize(b->size + size);
    }
    memcpy(b->data() + b->size, data, size);
    b->size += int32_t(size);
    return 1;
}

// ---- MediaSample ----
STUB_EXPORT double MediaSample_startTime(MediaSample* s) { return s->startTime; }
STUB_EXPORT void MediaSample_setStartTime(MediaSample* s, double v) { s->startTime = v; }
STUB_EXPORT double MediaSample_endTime(MediaSample* s) { return s->endTime; }
STUB_EXPORT void MediaSample_setEndTime(MediaSample* s, double v) { s->endTime = v; }
STUB_EXPORT int32_t MediaSample_flags(MediaSample* s) { return s->flags; }
STUB_EXPORT void MediaSample_setFlags(MediaSample* s, int32_t v) { s->flags = v; }
STUB_EXPORT int32_t MediaSample_pictureType(MediaSample* s) { return s->pictureType; }
STUB_EXPORT void MediaSample_setPictureType(MediaSample* s, int32_t v) { s->pictureType = v; }
STUB_EXPORT MediaBuffer* MediaSample_buffer(MediaSample* s) { return s ? s->buffer.get() : nullptr; }
STUB_EXPORT void MediaSample_setBuffer(MediaSample* s, MediaBuffer* b) { if (s) s->buffer = Ref<MediaBuffer>(b); }

// ---- stream infos: plain fields ----
#define FIELD(Prefix, Name, Setter, T, field) \
    STUB_EXPORT T Prefix##_##Name(StreamInfo* si) { return si ? si->field : T(); } \
    STUB_EXPORT void Prefix##_##Setter(StreamInfo* si, T v) { if (si) si->field = v; }
STUB_EXPORT int32_t StreamInfo_mediaType(StreamInfo* si) { return si ? si->mediaType : MediaUnknown; }
FIELD(StreamInfo, duration, setDuration, double, duration)
FIELD(StreamInfo, ID, setID, int32_t, id)
FIELD(StreamInfo, programNumber, setProgramNumber, int32_t, program)
FIELD(StreamInfo, streamType, setStreamType, int32_t, streamType)
FIELD(StreamInfo, streamSubType, setStreamSubType, int32_t, streamSubType)
FIELD(StreamInfo, bitrate, setBitrate, int32_t, bitrate)
FIELD(StreamInfo, bitrateMode, setBitrateMode, int32_t, bitrateMode)
FIELD(AudioStreamInfo, bitsPerSample, setBitsPerSample, int32_t, bitsPerSample)
FIELD(AudioStreamInfo, bytesPerFrame, setBytesPerFrame, int32_t, bytesPerFrame)
FIELD(AudioStreamInfo, channelLayout, setChannelLayout, int32_t, channelLayout)
FIELD(AudioStreamInfo, channels, setChannels, int32_t, channels)
FIELD(AudioStreamInfo, pcmFlags, setPcmFlags, int32_t, pcmFlags)
FIELD(AudioStreamInfo, sampleRate, setSampleRate, int32_t, sampleRate)
FIELD(VideoStreamInfo, frameWidth, setFrameWidth, int32_t, frameWidth)
FIELD(VideoStreamInfo, frameHeight, setFrameHeight, int32_t, frameHeight)
FIELD(VideoStreamInfo, displayRatioWidth, setDisplayRatioWidth, int32_t, displayRatioWidth)
FIELD(VideoStreamInfo, displayRatioHeight, setDisplayRatioHeight, int32_t, displayRatioHeight)
FIELD(VideoStreamInfo, frameRate, setFrameRate, double, frameRate)
FIELD(VideoStreamInfo, colorFormat, setColorFormat, int32_t, colorFormat)
FIELD(VideoStreamInfo, scanType, setScanType, int32_t, scanType)
FIELD(VideoStreamInfo, frameBottomUp, setFrameBottomUp, int32_t, frameBottomUp)

// ---- parameters ----
STUB_EXPORT int32_t ParameterList_count(ParameterList* l) { return l ? l->count() : 0; }
STUB_EXPORT Parameter* ParameterList_at(ParameterList* l, int32_t i) { return l ? l->at(i) : nullptr; }
STUB_EXPORT void ParameterList_add(ParameterList* l, Parameter* p) { if (l) l->add(p); }
STUB_EXPORT int32_t Parameter_type(Parameter* p) { return p->type; }
STUB_EXPORT const char* Parameter_name(Parameter* p) { return p->name.c_str(); }
STUB_EXPORT void Parameter_setName(Parameter* p, const char* s) { p->name = s ? s : ""; }
STUB_EXPORT int64_t IntParameter_value(Parameter* p) { return p->intValue; }
STUB_EXPORT void IntParameter_setValue(Parameter* p, int64_t v) { p->intValue = v; }
STUB_EXPORT double FloatParameter_value(Parameter* p) { return p->floatValue; }
STUB_EXPORT void FloatParameter_setValue(Parameter* p, double v) { p->floatValue = v; }
STUB_EXPORT const char* StringParameter_value(Parameter* p) { return p->text.c_str(); }
STUB_EXPORT void StringParameter_setValue(Parameter* p, const char* s) { p->text = s ? s : ""; }
STUB_EXPORT void MediaBufferParameter_setBuffer(Parameter* p, MediaBuffer* b) { p->buffer = Ref<MediaBuffer>(b); }

// ---- metadata ----
STUB_EXPORT MetaAttributeList* Metadata_attributes(Metadata* m) { return m ? m->attributes.get() : nullptr; }
STUB_EXPORT MetaPictureList* Metadata_pictures(Metadata* m) { return m ? m->pictures.get() : nullptr; }
STUB_EXPORT int32_t MetaAttributeList_count(MetaAttributeList* l) { return l ? l->count() : 0; }
STUB_EXPORT MetaAttribute* MetaAttributeList_at(MetaAttributeList* l, int32_t i) { return l ? l->at(i) : nullptr; }
STUB_EXPORT void MetaAttributeList_add(MetaAttributeList* l, MetaAttribute* a) { if (l) l->add(a); }
STUB_EXPORT int32_t MetaPictureList_count(MetaPictureList* l) { return l ? l->count() : 0; }
STUB_EXPORT MetaPicture* MetaPictureList_at(MetaPictureList* l, int32_t i) { return l ? l->at(i) : nullptr; }
STUB_EXPORT void MetaPictureList_add(MetaPictureList* l, MetaPicture* p) { if (l) l->add(p); }
STUB_EXPORT const char* MetaAttribute_name(MetaAttribute* a) { return a->name.c_str(); }
STUB_EXPORT void MetaAttribute_setName(MetaAttribute* a, const char* s) { a->name = s ? s : ""; }
STUB_EXPORT const char* MetaAttribute_value(MetaAttribute* a) { return a->value.c_str(); }
STUB_EXPORT void MetaAttribute_setValue(MetaAttribute* a, const char* s) { a->value = s ? s : ""; }
STUB_EXPORT const char* MetaPicture_mimeType(MetaPicture* p) { return p->mimeType.c_str(); }
STUB_EXPORT void MetaPicture_setMimeType(MetaPicture* p, const char* s) { p->mimeType = s ? s : ""; }
STUB_EXPORT const char* MetaPicture_description(MetaPicture* p) { return p->description.c_str(); }
STUB_EXPORT void MetaPicture_setDescription(MetaPicture* p, const char* s) { p->description = s ? s : ""; }
STUB_EXPORT int32_t MetaPicture_pictureType(MetaPicture* p) { return p->pictureType; }
STUB_EXPORT void MetaPicture_setPictureType(MetaPicture* p, int32_t v) { p->pictureType = v; }
STUB_EXPORT int32_t MetaPicture_dataSize(MetaPicture* p) { return int32_t(p->data.size()); }
STUB_EXPORT const uint8_t* MetaPicture_data(MetaPicture* p) { return p->data.data(); }
STUB_EXPORT void MetaPicture_setData(MetaPicture* p, const uint8_t* d, int32_t size)
{
    p->data.assign(d, d + (d && size > 0 ? size : 0));
}

// ---- sockets, pins ----
STUB_EXPORT int32_t MediaSocketList_count(MediaSocketList* l) { return l ? l->count() : 0; }
STUB_EXPORT MediaSocket* MediaSocketList_at(MediaSocketList* l, int32_t i) { return l ? l->at(i) : nullptr; }
STUB_EXPORT void MediaSocketList_add(MediaSocketList* l, MediaSocket* s) { if (l) l->add(s); }
STUB_EXPORT void MediaSocketList_clear(MediaSocketList* l) { if (l) l->items.clear(); }
STUB_EXPORT const char* MediaSocket_file(MediaSocket* s) { return s->file.empty() ? nullptr : s->file.c_str(); }
STUB_EXPORT void MediaSocket_setFile(MediaSocket* s, const char* f) { s->file = f ? f : ""; }
STUB_EXPORT void MediaSocket_setStreamCallback(MediaSocket* s, const StreamCallback* cb)
{
    s->hasStream = cb != nullptr;
    s->stream = cb ? *cb : StreamCallback{};
}
STUB_EXPORT int32_t MediaSocket_streamType(MediaSocket* s) { return s->streamType; }
STUB_EXPORT void MediaSocket_setStreamType(MediaSocket* s, int32_t v) { s->streamType = v; }
STUB_EXPORT int32_t MediaSocket_streamSubType(MediaSocket* s) { return s->streamSubType; }
STUB_EXPORT void MediaSocket_setStreamSubType(MediaSocket* s, int32_t v) { s->streamSubType = v; }
STUB_EXPORT ParameterList* MediaSocket_params(MediaSocket* s) { return s->params.get(); }
STUB_EXPORT void MediaSocket_setParams(MediaSocket* s, ParameterList* p) { s->params = p ? Ref<ParameterList>(p) : make<ParameterList>(); }
STUB_EXPORT MediaPinList* MediaSocket_pins(MediaSocket* s) { return s->pins.get(); }
STUB_EXPORT Metadata* MediaSocket_metadata(MediaSocket* s) { return s->metadata.get(); }
STUB_EXPORT void MediaSocket_setMetadata(MediaSocket* s, Metadata* m) { s->metadata = Ref<Metadata>(m); }
STUB_EXPORT double MediaSocket_timePosition(MediaSocket* s) { return s->timePosition; }
STUB_EXPORT void MediaSocket_setTimePosition(MediaSocket* s, double v) { s->timePosition = v; }
STUB_EXPORT int32_t MediaPinList_count(MediaPinList* l) { return l ? l->count() : 0; }
STUB_EXPORT MediaPin* MediaPinList_at(MediaPinList* l, int32_t i) { return l ? l->at(i) : nullptr; }
STUB_EXPORT void MediaPinList_add(MediaPinList* l, MediaPin* p) { if (l) l->add(p); }
STUB_EXPORT int32_t MediaPin_connection(MediaPin* p) { return p->connection; }
STUB_EXPORT void MediaPin_setConnection(MediaPin* p, int32_t v) { p->connection = v; }
STUB_EXPORT ParameterList* MediaPin_params(MediaPin* p) { return p->params.get(); }
STUB_EXPORT void MediaPin_setParams(MediaPin* p, ParameterList* l) { p->params = l ? Ref<ParameterList>(l) : make<ParameterList>(); }
STUB_EXPORT StreamInfo* MediaPin_streamInfo(MediaPin* p) { return p->streamInfo.get(); }
STUB_EXPORT void MediaPin_setStreamInfo(MediaPin* p, StreamInfo* si) { p->streamInfo = Ref<StreamInfo>(si); }

// ---- StreamInfoEnum (clr2 MediaInfo streams) ----
STUB_EXPORT int32_t StreamInfoEnum_count(StreamInfoEnum* l) { return l ? l->count() : 0; }
STUB_EXPORT StreamInfo* StreamInfoEnum_at(StreamInfoEnum* l, int32_t i) { return l ? l->at(i) : nullptr; }
