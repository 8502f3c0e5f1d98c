// Stand-in for the SolteLin Burner engine (libSolteLinBurnerNative), not the engine itself:
// the DataFile tree and the plain disc image that data discs, video DVDs, block devices and
// disc archives share. No ISO9660/UDF: an image is a short text manifest, then the files' data.
#pragma once
#include "burner.h"
#include <functional>

namespace burner {

// DataSourceType values.
enum : int32_t { SourceFile = 0, SourceStream = 1, SourceDisc = 2, SourceZeroPad = 3, SourceDiscImage = 4 };
const int32_t BlockBytes = 2048;

// The DataFile object. Its bag holds what the DataFile_* setters give, under the getter names:
// dataSource, discAddress, excludeMask, hiddenMask, size, directory, creationDateTime (OLE date),
// path, longFilename, shortFilename; objs "children" (DataFileList: items are DataFiles) and
// "udfProps" (UdfFileProps with its "extents" list). A stream source is copied here by setDataStream.
struct DataFile : Obj {
    stub::StreamCallback stream{};
    bool hasStream = false;
    DataFile() : Obj("DataFile") {}
};
DataFile* new_datafile(const std::string& name, bool directory); // one reference
Obj* file_children(void* file);                                  // the DataFileList, never NULL
DataFile* copy_tree(void* root);                                 // deep copy, one reference; NULL gives NULL
// The tree of a folder on disk (a directory DataFile, children File-sourced), NULL when it is no folder.
DataFile* tree_from_folder(const std::string& folder, bool sortByName);
void sort_tree(void* root);                                      // children by long file name, recursively

// One item of a flattened tree: its layout path ("/dir/name"), its size in bytes (from the file,
// the stream or the size property) and the DataFile it comes from (borrowed).
struct Entry {
    std::string path;
    bool directory;
    int64_t size;
    DataFile* file;
};
std::vector<Entry> flatten(void* root);                          // depth first, the root itself left out
// An entry's data: File from its path, Stream through its callbacks (never closed), ZeroPad zeros,
// Disc from drive's disc at discAddress, DiscImage from the image file at path, block discAddress.
// false with a reason when it cannot be read.
bool entry_data(const Entry& e, int drive, std::vector<uint8_t>& out, std::string& why);

// The plain image: block 0... hold the manifest
//   SLIMG1
//   <header lines, e.g. "label <volume label>">
//   D <path>                     a folder
//   F <block> <size> <path>      a file, its data at that block (relative to the image's first block)
//   end
// padded to 2048 bytes, then each file's data 2048-aligned. When the image is written at LBA base of
// drive's disc (base >= 0), Disc-sourced files of that drive are not copied: their block is
// discAddress - base (it may be negative).
struct ImagePlan {
    std::vector<Entry> entries;
    std::vector<int32_t> blocks;    // per entry: its data block, -1 for folders
    std::vector<bool> copied;       // per entry: its data is inside the image
    std::string manifest;           // padded to whole blocks
    int64_t sizeInBlocks = 0;
};
ImagePlan plan_image(void* root, const std::string& header, int drive = -1, int32_t base = -1);
// Fires before each file's data is read (false stops), and after it with the bytes done so far.
struct ImageHooks {
    std::function<bool(int32_t fileNumber, const Entry& e)> beforeFile;
    std::function<void(int32_t fileNumber, const Entry& e, int64_t done, int64_t all)> afterFile;
};
enum ImageResult { ImageOk, ImageReadError, ImageInterrupted };
// Builds the image bytes; on ImageReadError *failed is the entry index and why the reason.
ImageResult build_image(const ImagePlan& plan, int drive, std::vector<uint8_t>& out, const ImageHooks& hooks,
                        size_t* failed, std::string& why);

// Parses an image's manifest into a new directory tree (one reference), NULL when data holds no
// manifest. Files point at their data: with imagePath, source DiscImage (path = imagePath,
// discAddress = block); else source Disc at discAddress = base + block.
DataFile* parse_image(const std::vector<uint8_t>& data, const std::string& imagePath, int32_t base);

} // namespace burner
