// Stand-in for the SolteLin Burner engine (libSolteLinBurnerNative), not the engine itself:
// DataFile, DataFileList, UdfFileProps and UdfExtent(List), and the plain image (a text manifest,
// then the files' data) that datadisc.h describes.
#include "datadisc.h"
#include <algorithm>
#include <cstring>
#include <filesystem>
#include <fstream>
#include <sstream>

namespace fs = std::filesystem;

namespace burner {

DataFile* new_datafile(const std::string& name, bool directory)
{
    DataFile* f = new DataFile();
    set_str8(f, "longFilename", name);
    set_int(f, "directory", directory);
    return f;
}

Obj* file_children(void* file) { return child(file, "children", "DataFileList"); }

static Obj* copy_obj(Obj* o)
{
    bool file = !strcmp(o->kind, "DataFile");
    Obj* c = file ? new DataFile() : new Obj(o->kind);
    if (file) {
        static_cast<DataFile*>(c)->stream = static_cast<DataFile*>(o)->stream;
        static_cast<DataFile*>(c)->hasStream = static_cast<DataFile*>(o)->hasStream;
    }
    c->ints = o->ints;
    c->dbls = o->dbls;
    c->strs = o->strs;
    c->values = o->values;
    for (auto& s : o->objs) c->objs[s.first] = s.second ? copy_obj(s.second) : nullptr;
    for (Obj* i : o->items) c->items.push_back(copy_obj(i));
    return c;
}

DataFile* copy_tree(void* root) { return root ? static_cast<DataFile*>(copy_obj(O(root))) : nullptr; }

static void add_folder(DataFile* dir, const fs::path& folder, bool sortByName)
{
    std::error_code ec;
    for (auto& e : fs::directory_iterator(folder, ec)) {
        bool isDir = e.is_directory(ec);
        DataFile* f = new_datafile(e.path().filename().string(), isDir);
        if (isDir) {
            add_folder(f, e.path(), sortByName);
        } else {
            set_str8(f, "path", e.path().string());
            set_int(f, "size", int64_t(e.file_size(ec)));
        }
        list_add(file_children(dir), f);
        stub::ref_release(f);
    }
    if (sortByName) sort_tree(dir);
}

DataFile* tree_from_folder(const std::string& folder, bool sortByName)
{
    if (folder.empty() || !fs::is_directory(folder)) return nullptr;
    DataFile* root = new_datafile("", true);
    add_folder(root, folder, sortByName);
    return root;
}

void sort_tree(void* root)
{
    auto& v = file_children(root)->items;
    std::stable_sort(v.begin(), v.end(), [](Obj* a, Obj* b) {
        return std::u16string(get_str(a, "longFilename")) < get_str(b, "longFilename");
    });
    for (Obj* i : v) sort_tree(i);
}

static std::string file_name(DataFile* f)
{
    std::string name = str8(f, "longFilename");
    if (name.empty()) name = str8(f, "shortFilename");
    return name.empty() ? fs::path(str8(f, "path")).filename().string() : name;
}

static void flatten_into(DataFile* dir, const std::string& prefix, std::vector<Entry>& out)
{
    for (Obj* o : file_children(dir)->items) {
        DataFile* f = static_cast<DataFile*>(o);
        Entry e{prefix + "/" + file_name(f), get_int(f, "directory") != 0, get_int(f, "size"), f};
        std::error_code ec;
        int32_t source = int32_t(get_int(f, "dataSource"));
        if (e.directory) e.size = 0;
        else if (source == SourceFile && fs::is_regular_file(str8(f, "path"), ec)) e.size = int64_t(fs::file_size(str8(f, "path"), ec));
        else if (source == SourceStream && f->hasStream && f->stream.size) e.size = f->stream.size(f->stream.context);
        out.push_back(e);
        if (e.directory) flatten_into(f, e.path, out);
    }
}

std::vector<Entry> flatten(void* root)
{
    std::vector<Entry> out;
    if (root) flatten_into(static_cast<DataFile*>(root), "", out);
    return out;
}

bool entry_data(const Entry& e, int drive, std::vector<uint8_t>& out, std::string& why)
{
    DataFile* f = e.file;
    std::string path = str8(f, "path");
    out.clear();
    switch (get_int(f, "dataSource")) {
    case SourceFile:
        if (!stub::read_file(path, out)) return why = "cannot read " + path, false;
        break;
    case SourceStream:
        if (!f->hasStream || !stub::stream_read_all(f->stream, out)) return why = "cannot read the stream of " + e.path, false;
        break;
    case SourceDisc: {
        if (drive < 0) return why = "no disc to read " + e.path + " from", false;
        Disc d = load_disc(drive);
        int32_t lba = int32_t(get_int(f, "discAddress"));
        std::vector<uint8_t> chunk;
        while (int64_t(out.size()) < e.size) {
            int32_t blocks = int32_t((e.size - int64_t(out.size()) + BlockBytes - 1) / BlockBytes), size = BlockBytes;
            if (!read_blocks(d, lba, blocks, chunk, &size) || chunk.empty()) return why = "cannot read " + e.path + " from the disc", false;
            out.insert(out.end(), chunk.begin(), chunk.end());
            lba += int32_t(chunk.size() / size);
        }
        break;
    }
    case SourceDiscImage: {
        std::ifstream in(path, std::ios::binary);
        out.resize(size_t(e.size));
        if (!in.seekg(get_int(f, "discAddress") * BlockBytes) || !in.read(reinterpret_cast<char*>(out.data()), e.size))
            return why = "cannot read " + e.path + " from " + path, false;
        break;
    }
    default:
        break;
    }
    out.resize(size_t(e.size));
    return true;
}

ImagePlan plan_image(void* root, const std::string& header, int drive, int32_t base)
{
    ImagePlan plan;
    plan.entries = flatten(root);
    for (int64_t manifestBlocks = 1;;) {
        std::ostringstream m;
        m << "SLIMG1\n" << header;
        int64_t cursor = manifestBlocks;
        plan.blocks.clear();
        plan.copied.clear();
        for (const Entry& e : plan.entries) {
            bool referenced = !e.directory && get_int(e.file, "dataSource") == SourceDisc && drive >= 0 && base >= 0;
            int64_t block = e.directory ? -1 : referenced ? get_int(e.file, "discAddress") - base : cursor;
            if (e.directory) m << "D " << e.path << '\n';
            else m << "F " << block << ' ' << e.size << ' ' << e.path << '\n';
            if (!e.directory && !referenced) cursor += (e.size + BlockBytes - 1) / BlockBytes;
            plan.blocks.push_back(int32_t(block));
            plan.copied.push_back(!e.directory && !referenced);
        }
        m << "end\n";
        plan.manifest = m.str();
        int64_t need = (int64_t(plan.manifest.size()) + BlockBytes - 1) / BlockBytes;
        if (need <= manifestBlocks) {
            plan.manifest.resize(size_t(manifestBlocks * BlockBytes));
            plan.sizeInBlocks = cursor;
            return plan;
        }
        manifestBlocks = need;
    }
}

ImageResult build_image(const ImagePlan& plan, int drive, std::vector<uint8_t>& out, const ImageHooks& hooks,
                        size_t* failed, std::string& why)
{
    out.assign(plan.manifest.begin(), plan.manifest.end());
    int64_t all = 0, done = 0;
    for (size_t i = 0; i < plan.entries.size(); ++i)
        if (plan.copied[i]) all += plan.entries[i].size;
    int32_t fileNumber = 0;
    std::vector<uint8_t> data;
    for (size_t i = 0; i < plan.entries.size(); ++i) {
        if (!plan.copied[i]) continue;
        const Entry& e = plan.entries[i];
        ++fileNumber;
        if (hooks.beforeFile && !hooks.beforeFile(fileNumber, e)) return ImageInterrupted;
        if (!entry_data(e, drive, data, why)) {
            if (failed) *failed = i;
            return ImageReadError;
        }
        out.insert(out.end(), data.begin(), data.end());
        out.resize((out.size() + BlockBytes - 1) / BlockBytes * BlockBytes);
        done += e.size;
        if (hooks.afterFile) hooks.afterFile(fileNumber, e, done, all);
    }
    return ImageOk;
}

// The node at a layout path under root, created (with its folders) when absent.
static DataFile* node(DataFile* root, const std::string& path, bool directory)
{
    DataFile* dir = root;
    std::string rest = path.substr(path.empty() ? 0 : 1);
    for (;;) {
        size_t slash = rest.find('/');
        std::string name = rest.substr(0, slash);
        bool last = slash == std::string::npos;
        DataFile* found = nullptr;
        for (Obj* o : file_children(dir)->items)
            if (str8(o, "longFilename") == name) found = static_cast<DataFile*>(o);
        if (!found) {
            found = new_datafile(name, !last || directory);
            list_add(file_children(dir), found);
            stub::ref_release(found);
        }
        if (last) return found;
        dir = found;
        rest = rest.substr(slash + 1);
    }
}

DataFile* parse_image(const std::vector<uint8_t>& data, const std::string& imagePath, int32_t base)
{
    std::string text(data.begin(), data.end());
    if (text.compare(0, 7, "SLIMG1\n")) return nullptr;
    size_t end = text.find("\nend\n");
    std::istringstream in(text.substr(7, end == std::string::npos ? std::string::npos : end - 6));
    DataFile* root = new_datafile("", true);
    std::string line;
    while (std::getline(in, line)) {
        if (!line.compare(0, 2, "D ")) {
            node(root, line.substr(2), true);
        } else if (!line.compare(0, 2, "F ")) {
            std::istringstream f(line.substr(2));
            int64_t block = 0, size = 0;
            f >> block >> size;
            std::string path;
            std::getline(f >> std::ws, path);
            DataFile* file = node(root, path, false);
            set_int(file, "size", size);
            set_int(file, "dataSource", imagePath.empty() ? SourceDisc : SourceDiscImage);
            set_int(file, "discAddress", imagePath.empty() ? base + block : block);
            set_str8(file, "path", imagePath);
        }
    }
    return root;
}

} // namespace burner

using namespace burner;

STUB_EXPORT void* CreateDataFile() { return new DataFile(); }
BURNER_INT(DataFile, int32_t, dataSource, setDataSource)
BURNER_INT(DataFile, uint32_t, discAddress, setDiscAddress)
BURNER_INT(DataFile, int32_t, excludeMask, setExcludeMask)
BURNER_INT(DataFile, int32_t, hiddenMask, setHiddenMask)
BURNER_INT(DataFile, int64_t, size, setSize)
BURNER_INT(DataFile, int32_t, directory, setDirectory)
BURNER_DBL(DataFile, creationDateTime, setCreationDateTime)
BURNER_STR(DataFile, path, setPath)
BURNER_STR(DataFile, longFilename, setLongFilename)
BURNER_STR(DataFile, shortFilename, setShortFilename)
BURNER_OBJ_SUB(DataFile, udfProps, "UdfFileProps")
STUB_EXPORT void* DataFile_children(void* p) { return file_children(p); }
STUB_EXPORT void DataFile_setDataStream(void* p, const stub::StreamCallback* s, void* reserved)
{
    DataFile* f = static_cast<DataFile*>(p);
    f->hasStream = s != nullptr;
    f->stream = s ? *s : stub::StreamCallback{};
}

BURNER_LIST_COUNT(DataFileList) BURNER_LIST_AT(DataFileList, uint32_t) BURNER_LIST_ADD(DataFileList)

BURNER_INT(UdfFileProps, int32_t, dirPermissions, setDirPermissions)
BURNER_INT(UdfFileProps, int32_t, filePermissions, setFilePermissions)
BURNER_OBJ_SUB(UdfFileProps, extents, "UdfExtentList")

STUB_EXPORT void* CreateUdfExtent() { return make("UdfExtent"); }
BURNER_INT(UdfExtent, uint32_t, address, setAddress)
BURNER_INT(UdfExtent, uint64_t, length, setLength)
BURNER_INT(UdfExtent, uint16_t, partition, setPartition)
BURNER_LIST_COUNT(UdfExtentList) BURNER_LIST_AT(UdfExtentList, int32_t) BURNER_LIST_CLEAR(UdfExtentList)
BURNER_LIST_ADD(UdfExtentList)
