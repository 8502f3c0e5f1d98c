// Stand-in for the SolteLin Burner engine (libSolteLinBurnerNative), not the engine itself:
// VideoDVD checks that a layout holds VIDEO_TS/VIDEO_TS.IFO (no IFO parsing) and keeps it for a
// DataDisc to write.
#include "datadisc.h"
#include <filesystem>
#include <set>

using namespace burner;
namespace fs = std::filesystem;

namespace {

// VideoDVDError codes and VideoDVDValidation.Full.
enum : int32_t { VideoTsIfoAccess = 0x07000001, VtsVobNotFound = 0x0700000B, ValidationFull = -1 };

// Keeps the layout when it is a video DVD: VIDEO_TS/VIDEO_TS.IFO, and with full validation a
// VTS_nn_1.VOB beside each VTS_nn_0.IFO.
bool set_layout(void* p, DataFile* root)
{
    std::set<std::string> paths;
    for (const Entry& e : flatten(root)) paths.insert(e.path);
    if (!paths.count("/VIDEO_TS/VIDEO_TS.IFO")) return fail(p, FacVideoDVD, VideoTsIfoAccess, "no VIDEO_TS/VIDEO_TS.IFO");
    for (const std::string& s : paths)
        if (get_int(p, "validation") == ValidationFull && s.size() == 22 && !s.compare(0, 14, "/VIDEO_TS/VTS_") && !s.compare(16, 6, "_0.IFO")
            && !paths.count(s.substr(0, 17) + "1.VOB"))
            return fail(p, FacVideoDVD, VtsVobNotFound, "no VOB for " + s);
    set_obj(p, "layout", root);
    return ok(p);
}

} // namespace

STUB_EXPORT void* CreateVideoDVD() { return make("VideoDVD"); }
BURNER_INT(VideoDVD, int32_t, validation, setValidation)
STUB_EXPORT void* VideoDVD_copyImageLayout(void* p) { return copy_tree(get_obj(p, "layout")); }
STUB_EXPORT int32_t VideoDVD_setImageLayout(void* p, void* root) { return set_layout(p, static_cast<DataFile*>(root)); }

// The layout holds the folder's VIDEO_TS and AUDIO_TS (empty when the folder has none).
STUB_EXPORT int32_t VideoDVD_setImageLayoutFromFolder(void* p, const char16_t* folder)
{
    DataFile* root = new_datafile("", true);
    for (const char* name : {"VIDEO_TS", "AUDIO_TS"}) {
        DataFile* sub = tree_from_folder((fs::path(path8(folder)) / name).string(), true);
        if (!sub) sub = new_datafile(name, true);
        set_str8(sub, "longFilename", name);
        list_add(file_children(root), sub);
        stub::ref_release(sub);
    }
    bool done = set_layout(p, root);
    stub::ref_release(root);
    return done;
}
