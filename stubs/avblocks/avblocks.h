// Stand-in for the AVBlocks engine behind SolteLin.AVBlocks (clr2 and clr4): libSolteLinAVBlocksNative.so.
// Not the engine: no codec and no container format. The transcoder moves the input's bytes to its
// outputs; MediaInfo reports what it reads (a WAV header: one audio stream; anything else: one data stream).
// This header holds the object model shared by the stand-in's sources.
#pragma once
#include "common.h"
#include <cstdio>
#include <algorithm>
#include <deque>
#include <string>
#include <vector>

namespace avb {

using stub::RefObject;
using stub::StreamCallback;

// Values of the wrapper's enums (SolteLin.AVBlocks.clr2 enums.cs).
enum Facility : int32_t { FacAVBlocks = 5, FacTranscoder = 6, FacCodec = 9 };
enum : int32_t { ErrUnlicensedFeature = 9 }; // AVBlocksError
enum : int32_t { // CodecError: the current codes (the AVBlocks, MediaInfo, Stream and Muxer ones are obsolete)
    CodecFailed = 6, CodecEOS = 9, CodecInvalidParams = 13, CodecInvalidOperation = 14,
    CodecStreamOpen = 16, CodecStreamRead = 17, CodecStreamWrite = 18
};
enum : int32_t { TrErrNoChain = 1, TrErrUndefinedSocketType = 2, TrErrInputNeeded = 7 };                 // TranscoderError
enum : int32_t { LicenseDemoBuild = 2 };                                                                   // LicenseStatusFlags
enum : int32_t { MediaUnknown = 0, MediaAudio = 1, MediaVideo = 2, MediaData = 4 };                        // MediaType
enum : int32_t { // StreamType
    StUnknown = 0, StLPCM = 0x1001, StMpegAudio = 0x1007, StVorbis = 0x1008, StAac = 0x1009, StWma = 0x100d,
    StMpeg1Video = 0x2002, StMpeg2Video = 0x2003, StMpeg4Video = 0x2004, StH264 = 0x2007, StVp8 = 0x200c,
    StMp4 = 0x3002, StAsf = 0x3003, StMpegPS = 0x3004, StMpegTS = 0x3005, StWave = 0x3007, StOgg = 0x3009, StWebM = 0x300a
};
enum : int32_t { SubMpegAudioLayer2 = 7, SubMpegAudioLayer3 = 8 };                                         // StreamSubType
enum : int32_t { PcmUnsigned = 1, PcmFloat = 2 };                                                          // PcmFlags
enum : int32_t { BitrateCBR = 1 };                                                                         // BitrateMode
enum : int32_t { SampleKeyFrame = 1 };                                                                     // MediaSampleFlags
enum : int32_t { StatusCompleted = 0 };                                                                    // TranscoderStatus
enum ParamType : int32_t { ParamInt, ParamFloat, ParamString, ParamMediaBuffer, ParamVideoStreamInfo };    // Native.NativeParameterType

// Owning pointer: holds one reference.
template <class T> struct Ref {
    T* p = nullptr;
    Ref() {}
    Ref(T* o, bool adopt = false) : p(adopt ? o : stub::retain(o)) {}
    Ref(const Ref& r) : p(stub::retain(r.p)) {}
    Ref& operator=(const Ref& r) { T* o = stub::retain(r.p); stub::ref_release(p); p = o; return *this; }
    ~Ref() { stub::ref_release(p); }
    T* operator->() const { return p; }
    T& operator*() const { return *p; }
    T* get() const { return p; }
    explicit operator bool() const { return p != nullptr; }
};
template <class T, class... A> Ref<T> make(A&&... a) { return Ref<T>(new T(std::forward<A>(a)...), true); }

// The lists handed out by the getters: add retains, at borrows.
template <class T> struct List : RefObject {
    std::vector<Ref<T>> items;
    int32_t count() const { return int32_t(items.size()); }
    T* at(int32_t i) const { return i >= 0 && i < count() ? items[i].get() : nullptr; }
    void add(T* o) { if (o) items.push_back(Ref<T>(o)); }
};

// ErrorInfo of an object: never NULL, reset on success.
struct Error : stub::ErrorInfo {
    std::string block;
    void ok() { clear(); block.clear(); }
    bool fail(int32_t fac, int32_t code, const std::string& msg, const std::string& hint = "", const std::string& blk = "")
    { set(fac, code, msg, hint); block = blk; return false; }
};

struct MediaBuffer : RefObject {
    std::vector<uint8_t> own;   // owned storage
    uint8_t* ext = nullptr;     // external storage (attach)
    size_t extSize = 0;
    int32_t offset = 0, size = 0;
    uint8_t* start() { return ext ? ext : own.data(); }
    int32_t capacity() const { return int32_t(ext ? extSize : own.size()); }
    uint8_t* data() { return start() + offset; }
};

struct MediaSample : RefObject {
    double startTime = -1, endTime = -1;
    int32_t flags = 0, pictureType = 0;
    Ref<MediaBuffer> buffer;
};

// One type for audio, video and data descriptions; mediaType is fixed by the factory.
struct StreamInfo : RefObject {
    int32_t mediaType = MediaUnknown;
    double duration = 0;
    int32_t id = 0, program = 0, streamType = 0, streamSubType = 0, bitrate = 0, bitrateMode = 0;
    int32_t bitsPerSample = 0, bytesPerFrame = 0, channelLayout = 0, channels = 0, pcmFlags = 0, sampleRate = 0;
    int32_t frameWidth = 0, frameHeight = 0, displayRatioWidth = 0, displayRatioHeight = 0, colorFormat = 0, scanType = 0;
    int32_t frameBottomUp = 0;
    double frameRate = 0;
    explicit StreamInfo(int32_t type = MediaUnknown) : mediaType(type) {}
    StreamInfo(const StreamInfo& o) : RefObject() { copy(o); }   // a new object with one reference
    void copy(const StreamInfo& o)
    {
        mediaType = o.mediaType; duration = o.duration; id = o.id; program = o.program;
        streamType = o.streamType; streamSubType = o.streamSubType; bitrate = o.bitrate; bitrateMode = o.bitrateMode;
        bitsPerSample = o.bitsPerSample; bytesPerFrame = o.bytesPerFrame; channelLayout = o.channelLayout;
        channels = o.channels; pcmFlags = o.pcmFlags; sampleRate = o.sampleRate;
        frameWidth = o.frameWidth; frameHeight = o.frameHeight; displayRatioWidth = o.displayRatioWidth;
        displayRatioHeight = o.displayRatioHeight; colorFormat = o.colorFormat; scanType = o.scanType;
        frameBottomUp = o.frameBottomUp; frameRate = o.frameRate;
    }
};

struct Parameter : RefObject {
    int32_t type;
    std::string name, text;
    int64_t intValue = 0;
    double floatValue = 0;
    Ref<MediaBuffer> buffer;
    Ref<StreamInfo> videoInfo;
    explicit Parameter(int32_t t) : type(t) {}
};
using ParameterList = List<Parameter>;

struct MetaAttribute : RefObject { std::string name, value; };
struct MetaPicture : RefObject {
    std::string mimeType, description;
    int32_t pictureType = 0;
    std::vector<uint8_t> data;
};
using MetaAttributeList = List<MetaAttribute>;
using MetaPictureList = List<MetaPicture>;
struct Metadata : RefObject {
    Ref<MetaAttributeList> attributes = make<MetaAttributeList>();
    Ref<MetaPictureList> pictures = make<MetaPictureList>();
};

struct MediaPin : RefObject {
    int32_t connection = 0;
    Ref<ParameterList> params = make<ParameterList>();
    Ref<StreamInfo> streamInfo;
};
using MediaPinList = List<MediaPin>;

struct MediaSocket : RefObject {
    std::string file;
    bool hasStream = false;
    StreamCallback stream{};    // copied from the caller's temporary holder
    int32_t streamType = 0, streamSubType = 0;
    double timePosition = 0;
    Ref<ParameterList> params = make<ParameterList>();
    Ref<MediaPinList> pins = make<MediaPinList>();
    Ref<Metadata> metadata;
};
using MediaSocketList = List<MediaSocket>;
using StreamInfoEnum = List<StreamInfo>;

// What MediaInfo found in a run of bytes: container, one pin per stream, metadata; header bytes needed.
struct Probe {
    bool complete = false;      // enough bytes were seen to tell the format
    int32_t streamType = StUnknown;
    int32_t byteRate = 0;       // bytes per second of the data, 0 when unknown
    size_t dataStart = 0, dataSize = 0;
    Ref<StreamInfo> info;
    Ref<Metadata> metadata = make<Metadata>();
};
// Reads WAV (RIFF/WAVE fmt, data, LIST/INFO) or takes the bytes as one data stream. final: no more bytes follow.
Probe probe(const uint8_t* data, size_t size, bool final);
// A RIFF LIST/INFO chunk holding the metadata (what probe reads back); empty when there is nothing to write.
std::vector<uint8_t> info_chunk(const Metadata& md);
// The socket describing a probe result (file as given, one pin with a copy of the stream info, metadata).
Ref<MediaSocket> probe_socket(const Probe& p, const std::string& file);

// Input and output through a socket: a file or the copied stream callbacks.
struct Source {
    FILE* f = nullptr;
    const StreamCallback* s = nullptr;
    int64_t size = -1;
    bool open(const MediaSocket& sock, Error& err);   // seeks a stream to its start when it can
    int32_t read(uint8_t* buf, int32_t max);          // 0 at end, -1 on error
    void close();
};
struct Sink {
    FILE* f = nullptr;
    const StreamCallback* s = nullptr;
    bool open(const MediaSocket& sock, Error& err);   // creates the file; never calls the stream's close
    bool write(const uint8_t* data, size_t size);
    void close();
};
bool read_all(const MediaSocket& sock, std::vector<uint8_t>& out, Error& err);

struct MediaInfo : RefObject {
    Error error;
    Ref<MediaSocketList> inputs = make<MediaSocketList>();   // one empty input socket (clr4 reads it)
    Ref<MediaSocketList> outputs = make<MediaSocketList>();
    Ref<StreamInfoEnum> streams = make<StreamInfoEnum>();    // clr2 view of outputs[0]'s pins
    Ref<Metadata> metadata;
    int32_t streamType = 0, streamSubType = 0;
    bool ready = false, ended = false;
    std::vector<uint8_t> pushed;                              // bytes pushed so far
    MediaInfo() { inputs->add(make<MediaSocket>().get()); }
    bool take(const Probe& p, const std::string& file);       // fills outputs, streams, metadata; ready
    bool load();                                              // reads inputs[0] (file or stream) and probes
    bool push(const uint8_t* data, size_t size);              // data NULL: end of stream
};

typedef void (*ProgressFn)(double current, double total, void* param);
typedef int32_t (*ContinueFn)(double current, void* param);
typedef void (*StatusFn)(int32_t status, void* param);
typedef void (*InputChangeFn)(int32_t inputIndex, void* param);

struct Transcoder : RefObject {
    Error error;
    ProgressFn progress = nullptr; void* progressParam = nullptr;
    ContinueFn cont = nullptr; void* contParam = nullptr;
    StatusFn status = nullptr; void* statusParam = nullptr;
    InputChangeFn inputChange = nullptr; void* inputChangeParam = nullptr;
    int32_t autoConnect = 1, allowDemoMode = 0;
    Ref<MediaSocketList> inputs = make<MediaSocketList>(), outputs = make<MediaSocketList>();

    // state between open and close
    struct Chunk { std::vector<uint8_t> data; double start = -1, end = -1; int32_t flags = 0, pictureType = 0; };
    struct In { Probe probe; bool ended = false; size_t bytes = 0; std::vector<uint8_t> head; };
    struct Out { Sink sink; bool toSink = false; std::deque<Chunk> queue; size_t written = 0; };
    bool opened = false, finished = false;
    int32_t lastInput = -1;
    std::vector<In> ins;
    std::vector<Out> outs;

    bool open();
    bool run();
    bool push(int32_t index, MediaSample* sample);   // NULL sample: end of stream on that input
    bool endOfStream(int32_t index);
    bool pull(int32_t* outputIndex, MediaSample* sample);
    bool flush();
    void close();
    bool deliver(int32_t input, Chunk&& c);          // to the outputs fed by that input
    int32_t feeder(int32_t output) const { return std::min<int32_t>(output, int32_t(ins.size()) - 1); }
    bool finish();                                   // ends the outputs, fires status Completed
    ~Transcoder();
};

// Sets the timing of a chunk from the running byte count and the stream's byte rate.
void chunk_times(Transcoder::Chunk& c, size_t before, int32_t byteRate);

} // namespace avb
