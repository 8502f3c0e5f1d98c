// Stand-in for the SolteLin DVDBuilder native engine (libSolteLinDVDBuilderNative): not the engine.
// Licence, ErrorInfo, Reference and the DVDBuilder. A build writes no DVD-Video structure: every
// input named by a File="..." attribute of the project XML is copied to VIDEO_TS/VTS_nn_1.VOB and
// VIDEO_TS/VIDEO_TS.IFO lists them as text.
#include "common.h"
#include <cctype>
#include <cstdio>
#include <filesystem>
#include <memory>
#include <strings.h>

using namespace stub;
namespace fs = std::filesystem;

namespace {

enum { FacilityDVDBuilder = 504 };
enum { InternalError = 1, NoProject = 256, InvalidProjectXml = 257, NoVob = 272, VobFileMissing = 273,
       DataStreamError = 7937, Interrupted = 7939 };
enum { WritingVOB = 1, WritingIFO = 2 };
enum { DemoBuild = 2 };

struct DVDBuilderCCallback {
    void* context;
    int32_t (*onContinue)(void*);
    void (*onProgress)(int32_t percent, void*);
    void (*onStatus)(int32_t status, void*);
};

// the DVDBuilder's stream callback carries DisposeStream after the common members
struct StreamCallback : stub::StreamCallback {
    void (*disposeStream)(void*);
};

struct InputDataStreamFactoryCallback {
    void* context;
    int32_t (*create)(const char16_t* fileName, StreamCallback* stream, void*);
};

struct DVDBuilder : RefObject {
    DVDBuilderCCallback callback{};
    InputDataStreamFactoryCallback factory{};
    std::u16string projectFile, outputFolder;
    std::vector<uint8_t> project;
    bool projectInMemory = false;
    ErrorInfo error;
};

// one input of the build, read from a file or from a factory stream
struct Source {
    std::string name;
    FILE* file = nullptr;
    StreamCallback stream{};
    bool fromStream = false;
    int64_t size = 0;
    ~Source()
    {
        if (file) fclose(file);
        if (fromStream && stream.disposeStream) stream.disposeStream(stream.context);
    }
    int32_t read(uint8_t* buffer, int32_t size)
    {
        if (file) return int32_t(fread(buffer, 1, size, file));
        int32_t got = 0;
        return stream.read(buffer, size, &got, stream.context) ? got : -1;
    }
};

bool fail(DVDBuilder* b, int32_t code, const std::string& message, const std::string& hint = "")
{
    b->error.set(FacilityDVDBuilder, code, message, hint);
    return false;
}

bool open_source(DVDBuilder* b, Source& s, const fs::path& base)
{
    if (b->factory.create) {
        if (!b->factory.create(from_utf8(s.name).c_str(), &s.stream, b->factory.context))
            return fail(b, VobFileMissing, "the input data stream factory gave no stream for " + s.name);
        s.fromStream = true;
        if (!s.stream.read || (s.stream.open && !s.stream.open(s.stream.context)))
            return fail(b, DataStreamError, "cannot open the input stream for " + s.name);
        s.size = s.stream.size ? s.stream.size(s.stream.context) : 0;
        if (s.stream.canSeek && s.stream.canSeek(s.stream.context)) s.stream.seek(0, s.stream.context);
        return true;
    }
    fs::path p = base / fs::u8path(s.name);
    s.file = fopen(p.c_str(), "rb");
    if (!s.file)
        return fail(b, VobFileMissing, "input file not found: " + p.string());
    std::error_code ec;
    s.size = int64_t(fs::file_size(p, ec));
    return true;
}

// the values of every attribute named File (any case)
std::vector<std::string> file_attributes(const std::string& xml)
{
    std::vector<std::string> values;
    for (size_t i = 1; i + 4 < xml.size(); ++i) {
        if (!isspace((unsigned char)xml[i - 1]) || strncasecmp(&xml[i], "file", 4) != 0) continue;
        size_t q = xml.find_first_not_of(" \t\r\n", i + 4);
        if (q == std::string::npos || xml[q] != '=') continue;
        q = xml.find_first_not_of(" \t\r\n", q + 1);
        if (q == std::string::npos || (xml[q] != '"' && xml[q] != '\'')) continue;
        size_t end = xml.find(xml[q], q + 1);
        if (end == std::string::npos) break;
        values.push_back(xml.substr(q + 1, end - q - 1));
        i = end;
    }
    return values;
}

bool build(DVDBuilder* b)
{
    b->error.clear();
    std::vector<uint8_t> xml = b->project;
    fs::path base;
    if (!b->projectInMemory) {
        if (b->projectFile.empty())
            return fail(b, NoProject, "project is not set", "set ProjectFile or Project");
        fs::path file = fs::u8path(to_utf8(b->projectFile));
        if (!read_file(file.string(), xml))
            return fail(b, NoProject, "cannot read the project file " + file.string());
        base = file.parent_path();
    }
    std::string text(xml.begin(), xml.end());
    if (text.find('<') == std::string::npos)
        return fail(b, InvalidProjectXml, "the project is not XML");

    std::vector<std::unique_ptr<Source>> sources;
    for (const std::string& name : file_attributes(text)) {
        sources.emplace_back(new Source);
        sources.back()->name = name;
    }
    if (sources.empty())
        return fail(b, NoVob, "the project names no input file", "give each input in a File attribute");
    if (b->outputFolder.empty())
        return fail(b, InternalError, "output folder is not set", "set OutputFolder");
    fs::path videoTs = fs::u8path(to_utf8(b->outputFolder)) / "VIDEO_TS";
    std::error_code ec;
    fs::create_directories(videoTs, ec);
    if (ec)
        return fail(b, InternalError, "cannot create " + videoTs.string() + ": " + ec.message());

    int64_t total = 0, done = 0;
    for (auto& s : sources) {
        if (!open_source(b, *s, base)) return false;
        total += s->size;
    }

    const DVDBuilderCCallback& cb = b->callback;
    if (cb.onStatus) cb.onStatus(WritingVOB, cb.context);
    std::string listing = "SolteLin DVDBuilder stand-in, DEMO BUILD\n";
    std::vector<uint8_t> buffer(65536);
    for (size_t i = 0; i < sources.size(); ++i) {
        Source& s = *sources[i];
        char vob[32];
        snprintf(vob, sizeof vob, "VTS_%02d_1.VOB", int(i + 1));
        FILE* out = fopen((videoTs / vob).c_str(), "wb");
        if (!out)
            return fail(b, InternalError, std::string("cannot write ") + vob);
        int64_t bytes = 0;
        for (;;) {
            int32_t got = s.read(buffer.data(), int32_t(buffer.size()));
            if (got < 0) {
                fclose(out);
                return fail(b, DataStreamError, "cannot read " + s.name);
            }
            if (got == 0) break;
            fwrite(buffer.data(), 1, got, out);
            bytes += got;
            done += got;
            if (cb.onProgress && total > 0) cb.onProgress(int32_t(std::min<int64_t>(done * 99 / total, 99)), cb.context);
            if (cb.onContinue && !cb.onContinue(cb.context)) {
                fclose(out);
                return fail(b, Interrupted, "the build was interrupted");
            }
        }
        fclose(out);
        listing += std::string(vob) + "\t" + std::to_string(bytes) + "\t" + s.name + "\n";
    }

    if (cb.onStatus) cb.onStatus(WritingIFO, cb.context);
    if (!write_file((videoTs / "VIDEO_TS.IFO").string(), listing.data(), listing.size()))
        return fail(b, InternalError, "cannot write VIDEO_TS.IFO");
    if (cb.onProgress) cb.onProgress(100, cb.context);
    return true;
}

const char16_t* string_or_null(const std::u16string& s) { return s.empty() ? nullptr : s.c_str(); }

} // namespace

STUB_EXPORT void Reference_release(void* obj) { ref_release(obj); }

STUB_EXPORT int32_t ErrorInfo_code(const ErrorInfo* e) { return e->code; }
STUB_EXPORT int32_t ErrorInfo_facility(const ErrorInfo* e) { return e->facility; }
STUB_EXPORT const char16_t* ErrorInfo_hint(const ErrorInfo* e) { return e->hint.c_str(); }
STUB_EXPORT const char16_t* ErrorInfo_message(const ErrorInfo* e) { return e->message.c_str(); }

// The licence stays in force: no key makes the stand-in licensed.
STUB_EXPORT int32_t dvdb_set_license(const char*) { return DemoBuild; }
STUB_EXPORT int32_t dvdb_license_status() { return DemoBuild; }
STUB_EXPORT int32_t dvdb_is_licensed(const char*, const char*) { return 0; }

STUB_EXPORT DVDBuilder* dvdb_create_dvd_builder() { return new DVDBuilder; }
STUB_EXPORT void DVDBuilder_setCallback(DVDBuilder* b, const DVDBuilderCCallback* cb) { b->callback = cb ? *cb : DVDBuilderCCallback{}; }
STUB_EXPORT const char16_t* DVDBuilder_projectFile(DVDBuilder* b) { return string_or_null(b->projectFile); }
STUB_EXPORT void DVDBuilder_setProjectFile(DVDBuilder* b, const char16_t* path)
{
    b->projectFile = u16(path);
    b->projectInMemory = false;
}
STUB_EXPORT const char16_t* DVDBuilder_outputFolder(DVDBuilder* b) { return string_or_null(b->outputFolder); }
STUB_EXPORT void DVDBuilder_setOutputFolder(DVDBuilder* b, const char16_t* path) { b->outputFolder = u16(path); }
STUB_EXPORT const ErrorInfo* DVDBuilder_error(DVDBuilder* b) { return &b->error; }
STUB_EXPORT void DVDBuilder_setInputDataStreamFactory(DVDBuilder* b, const InputDataStreamFactoryCallback* f)
{
    b->factory = f ? *f : InputDataStreamFactoryCallback{};
}
STUB_EXPORT void DVDBuilder_setProject(DVDBuilder* b, const uint8_t* xml, int32_t size)
{
    b->project.assign(xml, xml + size);
    b->projectInMemory = true;
}
STUB_EXPORT int32_t DVDBuilder_build(DVDBuilder* b) { return build(b); }
