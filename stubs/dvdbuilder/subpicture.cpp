// Stand-in for the SolteLin DVDBuilder native engine (libSolteLinDVDBuilderNative): not the engine.
// SubpictureEncoder: no subpicture encoding; the output is a text header (image size, the four mask
// colours) followed by the BMP's pixel bytes.
#include "common.h"
#include <cstdio>
#include <cstring>

using namespace stub;

namespace {

enum { FacilitySubpictureEncoder = 505 };
enum { InternalError = 1, ReadImageError = 1539, SubpictureEncodingError = 1542 };

struct SubpictureEncoder : RefObject {
    // Background, Pattern, Emphasis1, Emphasis2 as ARGB
    int32_t colors[4] = { int32_t(0xFF000000), int32_t(0xFFFFFFFF), int32_t(0xFF808080), int32_t(0xFF404040) };
    ErrorInfo error;
};

int32_t le32(const std::vector<uint8_t>& d, size_t at) { int32_t v; memcpy(&v, &d[at], 4); return v; }

bool encode(SubpictureEncoder* e, const char16_t* in, const char16_t* out)
{
    e->error.clear();
    std::string input = to_utf8(u16(in)), output = to_utf8(u16(out));
    std::vector<uint8_t> bmp;
    if (!read_file(input, bmp) || bmp.size() < 54 || bmp[0] != 'B' || bmp[1] != 'M' || uint32_t(le32(bmp, 10)) > bmp.size()) {
        e->error.set(FacilitySubpictureEncoder, ReadImageError, "cannot read the BMP image " + input);
        return false;
    }
    char header[256];
    int n = snprintf(header, sizeof header, "SolteLin subpicture stand-in\nwidth %d\nheight %d\ncolors %08X %08X %08X %08X\n",
                     le32(bmp, 18), le32(bmp, 22), e->colors[0], e->colors[1], e->colors[2], e->colors[3]);
    std::vector<uint8_t> data(header, header + n);
    data.insert(data.end(), bmp.begin() + le32(bmp, 10), bmp.end());
    if (!write_file(output, data.data(), data.size())) {
        e->error.set(FacilitySubpictureEncoder, SubpictureEncodingError, "cannot write " + output);
        return false;
    }
    return true;
}

bool bad_index(SubpictureEncoder* e, int32_t index)
{
    if (index >= 0 && index < 4) return false;
    e->error.set(FacilitySubpictureEncoder, InternalError, "image mask color index out of range: " + std::to_string(index));
    return true;
}

} // namespace

STUB_EXPORT SubpictureEncoder* dvdb_create_subpicture_encoder() { return new SubpictureEncoder; }
STUB_EXPORT int32_t SubpictureEncoder_encode(SubpictureEncoder* e, const char16_t* in, const char16_t* out) { return encode(e, in, out); }
STUB_EXPORT int32_t SubpictureEncoder_imageMaskColor(SubpictureEncoder* e, int32_t index)
{
    return bad_index(e, index) ? 0 : e->colors[index];
}
STUB_EXPORT void SubpictureEncoder_setImageMaskColor(SubpictureEncoder* e, int32_t index, int32_t argb)
{
    if (!bad_index(e, index)) e->colors[index] = argb;
}
STUB_EXPORT const ErrorInfo* SubpictureEncoder_error(SubpictureEncoder* e) { return &e->error; }
