// Stand-in for the AVBlocks engine (libSolteLinAVBlocksNative.so), not the engine: a plain transcoder
// without codecs. Output j takes the bytes of input min(j, inputs - 1): written to its file or stream,
// or queued as samples for Pull. Opening needs AllowDemoMode (the stand-in is never licensed), and
// demo mode processes at most 60 seconds of media time.
#include "avblocks.h"
#include <cstring>

using namespace avb;

namespace avb {

void chunk_times(Transcoder::Chunk& c, size_t before, int32_t byteRate)
{
    if (byteRate <= 0) return;
    c.start = double(before) / byteRate;
    c.end = double(before + c.data.size()) / byteRate;
}

static int32_t byte_rate(const StreamInfo* si)
{
    if (!si) return 0;
    if (si->sampleRate > 0 && si->bytesPerFrame > 0) return si->sampleRate * si->bytesPerFrame;
    if (si->sampleRate > 0 && si->channels > 0 && si->bitsPerSample > 0) return si->sampleRate * si->channels * si->bitsPerSample / 8;
    return si->bitrate / 8;
}

static bool has_source(const MediaSocket* s) { return !s->file.empty() || s->hasStream; }

const double DemoSeconds = 60;
static bool demo_limit(Error& e)
{
    return e.fail(FacAVBlocks, ErrUnlicensedFeature, "Demo mode processes at most 60 seconds of media",
                  "Set a licence to process more", "Transcoder");
}

Transcoder::~Transcoder() { close(); }

bool Transcoder::open()
{
    close();
    error.ok();
    if (!allowDemoMode)
        return error.fail(FacAVBlocks, ErrUnlicensedFeature, "AVBlocks is not licensed",
                          "Set a licence or allow demo mode", "Transcoder");
    if (!inputs->count()) return error.fail(FacTranscoder, TrErrNoChain, "No input socket", "", "Transcoder");
    if (!outputs->count()) return error.fail(FacTranscoder, TrErrNoChain, "No output socket", "", "Transcoder");
    ins.assign(inputs->count(), In());
    for (int32_t i = 0; i < inputs->count(); ++i) {
        MediaSocket* s = inputs->at(i);
        if (has_source(s)) {
            Source src;
            if (!src.open(*s, error)) return false;
            std::vector<uint8_t>& head = ins[i].head;
            head.resize(65536);
            int32_t got = src.read(head.data(), int32_t(head.size()));
            src.close();
            if (got < 0) return error.fail(FacCodec, CodecStreamRead, "Cannot read the input", s->file, "Stream");
            ins[i].probe = probe(head.data(), got, got < int32_t(head.size()));   // a WAV longer than the head: its data chunk's size
            if (!ins[i].probe.complete) ins[i].probe = probe(head.data(), got, true);
            bool seekable = !s->file.empty() || (s->stream.canSeek && s->stream.canSeek(s->stream.context));
            head.resize(seekable ? 0 : got);   // run reads the input again, from here when it cannot seek
            if (!s->pins->count()) s->pins->add(probe_socket(ins[i].probe, s->file)->pins->at(0));
            if (!s->streamType) s->streamType = ins[i].probe.streamType;
        } else if (!s->pins->count()) {
            return error.fail(FacTranscoder, TrErrUndefinedSocketType, "The input socket has no file, stream or pins",
                              "Input " + std::to_string(i), "Transcoder");
        } else {
            ins[i].probe.info = s->pins->at(0)->streamInfo;
            ins[i].probe.byteRate = byte_rate(ins[i].probe.info.get());
        }
    }
    outs.resize(outputs->count());
    for (int32_t j = 0; j < outputs->count(); ++j) {
        MediaSocket* s = outputs->at(j);
        MediaSocket* from = inputs->at(feeder(j));
        if (!s->pins->count())
            for (auto& pin : from->pins->items) {
                Ref<MediaPin> p = make<MediaPin>();
                p->connection = pin->connection;
                if (pin->streamInfo) p->streamInfo = Ref<StreamInfo>(new StreamInfo(*pin->streamInfo), true);
                s->pins->add(p.get());
            }
        if (!s->streamType) s->streamType = from->streamType;
        outs[j].toSink = has_source(s);
        if (outs[j].toSink && !outs[j].sink.open(*s, error)) { close(); return false; }
    }
    opened = true;
    finished = false;
    lastInput = -1;
    return true;
}

bool Transcoder::deliver(int32_t input, Chunk&& c)
{
    for (int32_t j = 0; j < int32_t(outs.size()); ++j) {
        if (feeder(j) != input) continue;
        Out& o = outs[j];
        if (!o.toSink) { o.queue.push_back(c); continue; }
        if (!o.sink.write(c.data.data(), c.data.size()))
            return error.fail(FacCodec, CodecStreamWrite, "Cannot write the output", outputs->at(j)->file, "Muxer");
        o.written += c.data.size();
    }
    return true;
}

bool Transcoder::finish()
{
    for (int32_t j = 0; j < int32_t(outs.size()); ++j) {
        Out& o = outs[j];
        MediaSocket* s = outputs->at(j);
        if (!o.toSink || finished) continue;
        // a WAV output gets the socket's metadata as a LIST/INFO chunk, the RIFF size follows it
        std::vector<uint8_t> list;
        if (s->metadata && ins[feeder(j)].probe.streamType == StWave) list = info_chunk(*s->metadata);
        if (!list.empty() && o.written >= 8 && o.sink.write(list.data(), list.size())) {
            o.written += list.size();
            uint8_t riff[4];
            for (int i = 0; i < 4; ++i) riff[i] = uint8_t((o.written - 8) >> 8 * i);
            if (o.sink.f) {
                fseek(o.sink.f, 4, SEEK_SET); fwrite(riff, 1, 4, o.sink.f); fseek(o.sink.f, 0, SEEK_END);
            } else if (o.sink.s->canSeek && o.sink.s->canSeek(o.sink.s->context)) {
                o.sink.s->seek(4, o.sink.s->context); o.sink.write(riff, 4); o.sink.s->seek(o.written, o.sink.s->context);
            }
        }
        if (o.sink.f) fflush(o.sink.f);
    }
    if (!finished && status) status(StatusCompleted, statusParam);
    finished = true;
    return true;
}

bool Transcoder::run()
{
    error.ok();
    if (!opened) return error.fail(FacCodec, CodecInvalidOperation, "The transcoder is not open", "Call Open first", "Transcoder");
    bool any = false;
    std::vector<uint8_t> buf(65536);
    for (int32_t i = 0; i < int32_t(ins.size()); ++i) {
        MediaSocket* s = inputs->at(i);
        if (!has_source(s)) continue;
        any = true;
        Source src;
        if (!src.open(*s, error)) return false;
        const Probe& p = ins[i].probe;
        double total = p.info ? p.info->duration : 0;
        size_t done = 0, limit = p.byteRate > 0 ? p.dataStart + size_t(DemoSeconds * p.byteRate)
                              : total > DemoSeconds && src.size > 0 ? size_t(src.size * DemoSeconds / total) : SIZE_MAX;
        auto now = [&]() {
            if (p.byteRate > 0) return double(done > p.dataStart ? done - p.dataStart : 0) / p.byteRate;
            return src.size > 0 ? total * done / src.size : 0.0;
        };
        for (;;) {
            if (cont && !cont(now(), contParam)) {
                src.close();
                return error.fail(FacCodec, CodecFailed, "Transcoding was interrupted",
                                  "The continue callback answered false", "Transcoder");
            }
            int32_t got = int32_t(ins[i].head.size());
            if (got) { std::copy(ins[i].head.begin(), ins[i].head.end(), buf.begin()); ins[i].head.clear(); }
            else got = src.read(buf.data(), int32_t(buf.size()));
            if (got < 0) { src.close(); return error.fail(FacCodec, CodecStreamRead, "Cannot read the input", s->file, "Stream"); }
            if (got == 0) break;
            if (done >= limit) { src.close(); return demo_limit(error); }
            got = int32_t(std::min(size_t(got), limit - done));
            Chunk c;
            c.data.assign(buf.begin(), buf.begin() + got);
            c.flags = SampleKeyFrame;
            chunk_times(c, done, p.byteRate);
            done += got;
            if (!deliver(i, std::move(c))) { src.close(); return false; }
            if (progress) progress(now(), total, progressParam);
        }
        src.close();
        ins[i].ended = true;
    }
    if (!any) return error.fail(FacCodec, CodecInvalidOperation, "No input file or stream to run", "Push samples instead", "Transcoder");
    return finish();
}

bool Transcoder::push(int32_t index, MediaSample* sample)
{
    error.ok();
    if (!opened) return error.fail(FacCodec, CodecInvalidOperation, "The transcoder is not open", "Call Open first", "Transcoder");
    if (index < 0 || index >= int32_t(ins.size()))
        return error.fail(FacCodec, CodecInvalidParams, "Unknown input stream", "No input " + std::to_string(index), "Transcoder");
    if (inputChange && lastInput >= 0 && lastInput != index) inputChange(lastInput, inputChangeParam);
    lastInput = index;
    if (!sample) return endOfStream(index);
    In& in = ins[index];
    if (in.ended) return error.fail(FacCodec, CodecInvalidOperation, "The input has ended", "", "Transcoder");
    Chunk c;
    MediaBuffer* b = sample->buffer.get();
    if (b && b->size > 0) {
        c.data.assign(b->data(), b->data() + b->size);
        b->offset = b->size = 0;   // consumed
    }
    c.start = sample->startTime; c.end = sample->endTime;
    c.flags = sample->flags; c.pictureType = sample->pictureType;
    if (c.start < 0) chunk_times(c, in.bytes, in.probe.byteRate);
    if (c.start >= DemoSeconds) return demo_limit(error);
    in.bytes += c.data.size();
    return deliver(index, std::move(c));
}

bool Transcoder::endOfStream(int32_t index)
{
    error.ok();
    if (!opened) return error.fail(FacCodec, CodecInvalidOperation, "The transcoder is not open", "Call Open first", "Transcoder");
    if (index < 0 || index >= int32_t(ins.size()))
        return error.fail(FacCodec, CodecInvalidParams, "Unknown input stream", "No input " + std::to_string(index), "Transcoder");
    ins[index].ended = true;
    return true;
}

bool Transcoder::pull(int32_t* outputIndex, MediaSample* sample)
{
    error.ok();
    if (!opened) return error.fail(FacCodec, CodecInvalidOperation, "The transcoder is not open", "Call Open first", "Transcoder");
    for (int32_t j = 0; j < int32_t(outs.size()); ++j) {
        if (outs[j].queue.empty()) continue;
        Chunk c = std::move(outs[j].queue.front());
        outs[j].queue.pop_front();
        if (outputIndex) *outputIndex = j;
        if (sample) {
            Ref<MediaBuffer> b = make<MediaBuffer>();
            b->own = std::move(c.data);
            b->size = b->capacity();
            sample->buffer = b;
            sample->startTime = c.start; sample->endTime = c.end;
            sample->flags = c.flags; sample->pictureType = c.pictureType;
        }
        return true;
    }
    for (auto& in : ins)
        if (!in.ended) return error.fail(FacTranscoder, TrErrInputNeeded, "No output: more input is needed", "", "Transcoder");
    return error.fail(FacCodec, CodecEOS, "End of stream", "", "Transcoder");
}

bool Transcoder::flush()
{
    error.ok();
    if (!opened) return error.fail(FacCodec, CodecInvalidOperation, "The transcoder is not open", "Call Open first", "Transcoder");
    for (auto& in : ins) in.ended = true;
    return finish();
}

void Transcoder::close()
{
    for (auto& o : outs) o.sink.close();
    outs.clear();
    ins.clear();
    opened = false;
}

} // namespace avb

STUB_EXPORT Transcoder* AVBlocksCreateTranscoder() { return new Transcoder; }
STUB_EXPORT void Transcoder_setProgressCallback(Transcoder* t, ProgressFn f, void* p) { t->progress = f; t->progressParam = p; }
STUB_EXPORT void Transcoder_setContinueCallback(Transcoder* t, ContinueFn f, void* p) { t->cont = f; t->contParam = p; }
STUB_EXPORT void Transcoder_setStatusCallback(Transcoder* t, StatusFn f, void* p) { t->status = f; t->statusParam = p; }
STUB_EXPORT int32_t Transcoder_autoConnect(Transcoder* t) { return t->autoConnect; }
STUB_EXPORT void Transcoder_setAutoConnect(Transcoder* t, int32_t v) { t->autoConnect = v; }
STUB_EXPORT int32_t Transcoder_allowDemoMode(Transcoder* t) { return t->allowDemoMode; }
STUB_EXPORT void Transcoder_setAllowDemoMode(Transcoder* t, int32_t v) { t->allowDemoMode = v; }
STUB_EXPORT MediaSocketList* Transcoder_inputs(Transcoder* t) { return t->inputs.get(); }
STUB_EXPORT MediaSocketList* Transcoder_outputs(Transcoder* t) { return t->outputs.get(); }
STUB_EXPORT int32_t Transcoder_open(Transcoder* t) { return t->open(); }
STUB_EXPORT int32_t Transcoder_run(Transcoder* t) { return t->run(); }
STUB_EXPORT int32_t Transcoder_push(Transcoder* t, int32_t i, MediaSample* s) { return t->push(i, s); }
STUB_EXPORT int32_t Transcoder_pull(Transcoder* t, int32_t* i, MediaSample* s) { return t->pull(i, s); }
STUB_EXPORT int32_t Transcoder_stop(Transcoder* t, int32_t i) { return t->endOfStream(i); }
STUB_EXPORT int32_t Transcoder_flush(Transcoder* t) { return t->flush(); }
STUB_EXPORT void Transcoder_close(Transcoder* t) { t->close(); }
STUB_EXPORT Error* Transcoder_error(Transcoder* t) { return &t->error; }
