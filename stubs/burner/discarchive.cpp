// Stand-in for the SolteLin Burner engine (libSolteLinBurnerNative), not the engine itself:
// DiscArchive and DiscLayout entry points. The archive content is flattened and handed out disc by
// disc: each DiscLayout takes the next items that fit the disc in its drive (beside the footer), and
// writes them with the footer as one plain image (datadisc.h) in a data track of that disc.
#include "datadisc.h"
#include <filesystem>

using namespace burner;

enum : int32_t { ArchiveInvalidParameters = 0x0A000001, ArchiveDeviceNotSet, ArchiveMediumNotPresent, ArchiveIncompatibleMedia,
    ArchiveNoNextDisc = 0x0A000006, ArchiveDiscFreeSpaceNotEnough, ArchiveFileMissing };
enum : int32_t { LayoutDeviceNotSet = 0x0B000002, LayoutCommandSequence, LayoutInterrupted, LayoutMediumNotPresent = 0x0B000006,
    LayoutOutOfSpace, LayoutFileReadError = 0x0B000009 };

// NativeAPI.DiscArchiveCallback, NativeAPI.DiscArchiveFooterPolicy and NativeAPI.DiscLayoutCallback
struct DiscArchiveCallback {
    void* context;
    int32_t (*onRequestRename)(const char16_t* originalLayoutPath, const char16_t* newLayoutPath, void*);
    void (*onSourceFileErrorWithPath)(const char16_t* sourcePath, const char16_t* layoutPath, void* error, void*);
};
struct DiscArchiveFooterPolicy {
    void* context;
    int32_t (*add)(void* dataFile, int64_t maxIncrement, void*);
    int64_t (*size)(void*);
};
struct DiscLayoutCallback {
    void* context;
    int32_t (*onContinueWrite)(void*);
    void (*onFileCompleteWithPath)(const char16_t* sourcePath, const char16_t* layoutPath, void*);
    void (*onFileErrorWithPath)(const char16_t* sourcePath, const char16_t* layoutPath, void* error, void*);
    void (*onProgress)(int32_t pos, int32_t all, void*);
};

// The archive: its content flattened by prepareArchive, items [next, end) still to be written.
struct DiscArchive : Obj {
    std::vector<uint8_t> policy; // copy of the footer policy holder, empty = none
    std::vector<Entry> items;
    size_t next = 0;
    bool prepared = false;
    int32_t discs = 0;
    DiscArchive() : Obj("DiscArchive") {}
};

// One disc of the archive: its items (up to item `to`) as the tree "content", the footer, and the image
// as it is written (state: 0 closed, 1 open, 2 content, 3 footer, 4 file system written).
struct DiscLayout : Obj {
    size_t to = 0;
    bool keep = false;
    int state = 0;
    ImagePlan plan;
    size_t contentItems = 0;              // plan entries of the content, the footer's follow
    std::vector<std::vector<uint8_t>> data; // per plan entry, once written
    DiscLayout() : Obj("DiscLayout") {}
};

static std::u16string u(const std::string& s) { return stub::from_utf8(s); }
static int64_t blocks_of(int64_t bytes) { return (bytes + BlockBytes - 1) / BlockBytes; }

// Keeps of a copy of the content, walked in flatten order, the items numbered [from, to) and their folders.
static bool prune(Obj* dir, size_t& index, size_t from, size_t to)
{
    std::vector<Obj*> kept;
    for (Obj* o : file_children(dir)->items) {
        size_t i = index++;
        bool keep = get_int(o, "directory") ? prune(o, index, from, to) : false;
        if (keep || (i >= from && i < to)) kept.push_back(o);
        else stub::ref_release(o);
    }
    file_children(dir)->items = kept;
    return !kept.empty();
}

// ---- DiscArchive ---------------------------------------------------------------------------------

STUB_EXPORT void* CreateDiscArchive() { return new DiscArchive(); }
BURNER_SETCALLBACK(DiscArchive, DiscArchiveCallback)
STUB_EXPORT void DiscArchive_setFooterPolicy(void* p, const DiscArchiveFooterPolicy* h)
{
    auto b = reinterpret_cast<const uint8_t*>(h);
    static_cast<DiscArchive*>(p)->policy.assign(b, b + (h ? sizeof *h : 0));
}
STUB_EXPORT void DiscArchive_setContent(void* p, void* root) { set_obj(p, "content", root); static_cast<DiscArchive*>(p)->prepared = false; }
STUB_EXPORT void DiscArchive_setFooter(void* p, void* root) { set_obj(p, "footer", root); }

STUB_EXPORT int32_t DiscArchive_prepareArchive(void* p)
{
    DiscArchive* a = static_cast<DiscArchive*>(p);
    if (!get_obj(a, "content")) return fail(a, FacDiscArchive, ArchiveInvalidParameters, "the archive has no content");
    a->items = flatten(get_obj(a, "content"));
    a->next = 0;
    a->discs = 0;
    a->prepared = true;
    return ok(a);
}

STUB_EXPORT int32_t DiscArchive_hasNextDisc(void* p)
{
    DiscArchive* a = static_cast<DiscArchive*>(p);
    return a->prepared && a->next < a->items.size();
}

STUB_EXPORT void* DiscArchive_prepareLayout(void* p, void* device, int32_t keepExistingContent)
{
    DiscArchive* a = static_cast<DiscArchive*>(p);
    if (!a->prepared) return fail(a, FacDiscArchive, ArchiveInvalidParameters, "prepareArchive was not called"), nullptr;
    if (a->next >= a->items.size()) return fail(a, FacDiscArchive, ArchiveNoNextDisc, "every item is on a disc"), nullptr;
    if (!device) return fail(a, FacDiscArchive, ArchiveDeviceNotSet, "no device"), nullptr;
    Disc d = load_disc(drive_of(device));
    if (!d.present()) return fail(a, FacDiscArchive, ArchiveMediumNotPresent, "no disc in drive " + std::to_string(d.drive)), nullptr;
    bool erase = !keepExistingContent && !d.blank();
    if (erase && !profile_rewritable(d.profile))
        return fail(a, FacDiscArchive, ArchiveIncompatibleMedia, "the disc is not blank and cannot be erased"), nullptr;

    // The footer (renamed, once approved, where its paths meet the content's) and the room it takes.
    const DiscArchiveFooterPolicy* policy = a->policy.size() == sizeof(DiscArchiveFooterPolicy)
        ? reinterpret_cast<const DiscArchiveFooterPolicy*>(a->policy.data()) : nullptr;
    const DiscArchiveCallback* cb = cbs<DiscArchiveCallback>(a);
    int64_t footerBytes = policy && policy->size ? policy->size(policy->context) : 0, footerFiles = 0, manifest = 64;
    for (const Entry& f : flatten(get_obj(a, "footer"))) {
        footerFiles += blocks_of(f.size) * BlockBytes;
        manifest += int64_t(f.path.size()) + 48;
        for (const Entry& e : a->items) {
            if (e.path != f.path) continue;
            std::filesystem::path name(f.path);
            std::string renamed = f.path.substr(0, f.path.rfind('/') + 1) + name.stem().string() + "_1" + name.extension().string();
            if (cb && cb->onRequestRename && !cb->onRequestRename(u(f.path).c_str(), u(renamed).c_str(), cb->context)) continue;
            set_str8(f.file, "longFilename", std::filesystem::path(renamed).filename().string());
        }
    }
    footerBytes = std::max(footerBytes, footerFiles);

    // The next items that fit beside the manifest and the footer, as long as the policy approves them.
    int64_t room = (erase ? profile_capacity(d.profile) : free_blocks(d)) - blocks_of(footerBytes), dataBlocks = 0;
    size_t to = a->next;
    for (; to < a->items.size(); ++to) {
        const Entry& e = a->items[to];
        int64_t m = manifest + int64_t(e.path.size()) + 48, b = dataBlocks + blocks_of(e.size), left = room - blocks_of(m) - b;
        if (left < 0 || (policy && policy->add && !policy->add(e.file, left * BlockBytes, policy->context))) break;
        manifest = m;
        dataBlocks = b;
    }
    if (to == a->next) return fail(a, FacDiscArchive, ArchiveDiscFreeSpaceNotEnough, "the next item does not fit on the disc"), nullptr;

    DiscLayout* l = new DiscLayout();
    DataFile* content = copy_tree(get_obj(a, "content")), *footer = copy_tree(get_obj(a, "footer"));
    size_t index = 0;
    prune(content, index, a->next, to);
    l->to = to;
    l->keep = keepExistingContent;
    set_obj(l, "archive", a);
    set_obj(l, "device", device);
    set_obj(l, "content", content);
    set_obj(l, "footer", footer);
    set_str8(l, "volumeLabel", "ARCHIVE_" + std::to_string(a->discs + 1));
    set_int(l, "sessionStartAddress", erase ? 0 : next_writable(d));
    stub::ref_release(content);
    stub::ref_release(footer);
    ok(a);
    return l;
}

// Commit and rollback own the layout: its callbacks are cleared and it is released.
static bool end_layout(void* p, void* layout, bool commit)
{
    DiscArchive* a = static_cast<DiscArchive*>(p);
    if (!layout) return fail(a, FacDiscArchive, ArchiveInvalidParameters, "no layout");
    DiscLayout* l = static_cast<DiscLayout*>(layout);
    bool written = l->state == 4;
    if (commit && written) {
        a->next = l->to;
        ++a->discs;
    }
    set_callback(l, nullptr, 0);
    stub::ref_release(l);
    if (commit && !written) return fail(a, FacDiscArchive, ArchiveInvalidParameters, "the layout was not written");
    return ok(a);
}
STUB_EXPORT int32_t DiscArchive_commitLayout(void* p, void* layout) { return end_layout(p, layout, true); }
STUB_EXPORT int32_t DiscArchive_rollbackLayout(void* p, void* layout) { return end_layout(p, layout, false); }

// ---- DiscLayout ----------------------------------------------------------------------------------

BURNER_SETCALLBACK(DiscLayout, DiscLayoutCallback)
STUB_EXPORT void DiscLayout_setDevice(void* p, void* device) { set_obj(p, "device", device); }
BURNER_OBJ_GET(DiscLayout, content)
BURNER_OBJ(DiscLayout, footer, setFooter)
BURNER_STR(DiscLayout, volumeLabel, setVolumeLabel)
BURNER_INT(DiscLayout, int32_t, sessionStartAddress, setSessionStartAddress)
BURNER_INT_GET(DiscLayout, int32_t, imageSize)
BURNER_INT_GET(DiscLayout, int32_t, mediaFreeSpace)

// The drive's disc, false with the layout's error when there is none.
static bool layout_disc(DiscLayout* l, Disc& d)
{
    Obj* device = get_obj(l, "device");
    if (!device) return fail(l, FacDiscLayout, LayoutDeviceNotSet, "no device");
    d = load_disc(drive_of(device));
    if (!d.present()) return fail(l, FacDiscLayout, LayoutMediumNotPresent, "no disc in drive " + std::to_string(d.drive));
    return true;
}

STUB_EXPORT int32_t DiscLayout_open(void* p)
{
    DiscLayout* l = static_cast<DiscLayout*>(p);
    Disc d;
    if (!layout_disc(l, d)) return false;
    DataFile* root = new_datafile("", true);
    for (const char* part : {"content", "footer"})
        if (get_obj(l, part))
            for (Obj* o : file_children(get_obj(l, part))->items) list_add(file_children(root), o);
    set_obj(l, "image", root);
    stub::ref_release(root);
    l->plan = plan_image(root, "label " + str8(l, "volumeLabel") + "\n");
    l->contentItems = flatten(get_obj(l, "content")).size();
    l->data.assign(l->plan.entries.size(), {});
    set_int(l, "imageSize", l->plan.sizeInBlocks);
    set_int(l, "mediaFreeSpace", l->keep || d.blank() ? free_blocks(d) : profile_capacity(d.profile));
    l->state = 0;
    if (l->plan.sizeInBlocks > get_int(l, "mediaFreeSpace"))
        return fail(l, FacDiscLayout, LayoutOutOfSpace, "the layout does not fit on the disc");
    l->state = 1;
    return ok(l);
}

// Reads the data of plan entries [from, to), firing the layout's and, for a file that cannot be
// read, the archive's callbacks.
static bool write_items(DiscLayout* l, int state, size_t from, size_t to)
{
    if (l->state != state - 1) return fail(l, FacDiscLayout, LayoutCommandSequence, "the layout is not ready for this step");
    const DiscLayoutCallback* cb = cbs<DiscLayoutCallback>(l);
    for (size_t i = from; i < to; ++i) {
        const Entry& e = l->plan.entries[i];
        if (!l->plan.copied[i]) continue;
        if (cb && cb->onContinueWrite && !cb->onContinueWrite(cb->context))
            return fail(l, FacDiscLayout, LayoutInterrupted, "the write was interrupted");
        std::u16string source = get_str(e.file, "path"), path = u(e.path);
        std::string why;
        if (!entry_data(e, drive_of(get_obj(l, "device")), l->data[i], why)) {
            fail(l, FacDiscLayout, LayoutFileReadError, why);
            if (cb && cb->onFileErrorWithPath) cb->onFileErrorWithPath(source.c_str(), path.c_str(), &l->error, cb->context);
            Obj* a = get_obj(l, "archive");
            const DiscArchiveCallback* acb = cbs<DiscArchiveCallback>(a);
            stub::ErrorInfo missing;
            missing.set(FacDiscArchive, ArchiveFileMissing, why);
            if (acb && acb->onSourceFileErrorWithPath) acb->onSourceFileErrorWithPath(source.c_str(), path.c_str(), &missing, acb->context);
            return false;
        }
        if (cb && cb->onProgress) cb->onProgress(int32_t(e.size), int32_t(e.size), cb->context);
        if (cb && cb->onFileCompleteWithPath) cb->onFileCompleteWithPath(source.c_str(), path.c_str(), cb->context);
    }
    l->state = state;
    return ok(l);
}

STUB_EXPORT int32_t DiscLayout_writeContent(void* p)
{
    DiscLayout* l = static_cast<DiscLayout*>(p);
    return write_items(l, 2, 0, l->contentItems);
}

STUB_EXPORT int32_t DiscLayout_writeFooter(void* p)
{
    DiscLayout* l = static_cast<DiscLayout*>(p);
    return write_items(l, 3, l->contentItems, l->plan.entries.size());
}

// The manifest and the data written before, as a data track in a session of its own.
STUB_EXPORT int32_t DiscLayout_writeFileSystem(void* p, int32_t dismount)
{
    DiscLayout* l = static_cast<DiscLayout*>(p);
    if (l->state != 3) return fail(l, FacDiscLayout, LayoutCommandSequence, "content and footer are not written");
    std::lock_guard<std::recursive_mutex> lock(drives_mutex());
    Disc d;
    if (!layout_disc(l, d)) return false;
    std::vector<uint8_t> image(l->plan.manifest.begin(), l->plan.manifest.end());
    for (size_t i = 0; i < l->data.size(); ++i) {
        image.insert(image.end(), l->data[i].begin(), l->data[i].end());
        image.resize(size_t(blocks_of(int64_t(image.size())) * BlockBytes));
    }
    if (!l->keep && !d.blank()) erase_disc(d);
    if (!append_track(d, l, false, image.data(), image.size(), BlockBytes, true, false)) return false;
    set_obj(l, "contentOnDisc", nullptr);
    l->state = 4;
    return true;
}

STUB_EXPORT int32_t DiscLayout_close(void* p)
{
    DiscLayout* l = static_cast<DiscLayout*>(p);
    l->data.clear();
    if (l->state < 4) l->state = 0;
    return ok(l);
}

// The file tree of the last data track on the disc, NULL when it holds none.
STUB_EXPORT void* DiscLayout_contentOnDisc(void* p)
{
    Disc d;
    if (!get_obj(p, "contentOnDisc") && layout_disc(static_cast<DiscLayout*>(p), d)) {
        for (auto t = d.tracks.rbegin(); t != d.tracks.rend(); ++t) {
            std::vector<uint8_t> data;
            if (t->audio || !read_track(d, t->number, data)) continue;
            DataFile* tree = parse_image(data, "", t->start);
            set_obj(p, "contentOnDisc", tree);
            stub::ref_release(tree);
            break;
        }
    }
    return get_obj(p, "contentOnDisc");
}
