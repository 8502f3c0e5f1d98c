// Stand-in support shared by the SolteLin stand-in libraries (not a SolteLin engine).
#include "common.h"
#include <fstream>

namespace stub {

void ref_release(void* obj)
{
    RefObject* o = static_cast<RefObject*>(obj);
    if (o && o->refs.fetch_sub(1) == 1)
        delete o;
}

std::u16string u16(const char16_t* s)
{
    return s ? std::u16string(s) : std::u16string();
}

std::string to_utf8(const std::u16string& s)
{
    std::string out;
    for (size_t i = 0; i < s.size(); ++i) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < s.size())
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) out += char(c);
        else if (c < 0x800) { out += char(0xC0 | c >> 6); out += char(0x80 | (c & 0x3F)); }
        else if (c < 0x10000) { out += char(0xE0 | c >> 12); out += char(0x80 | (c >> 6 & 0x3F)); out += char(0x80 | (c & 0x3F)); }
        else { out += char(0xF0 | c >> 18); out += char(0x80 | (c >> 12 & 0x3F)); out += char(0x80 | (c >> 6 & 0x3F)); out += char(0x80 | (c & 0x3F)); }
    }
    return out;
}

std::u16string from_utf8(const std::string& s)
{
    std::u16string out;
    for (size_t i = 0; i < s.size();) {
        uint8_t b = s[i];
        int n = b < 0x80 ? 0 : b < 0xE0 ? 1 : b < 0xF0 ? 2 : 3;
        uint32_t c = n == 0 ? b : b & (0x3F >> n);
        for (int k = 1; k <= n && i + k < s.size(); ++k) c = c << 6 | (s[i + k] & 0x3F);
        i += n + 1;
        if (c >= 0x10000) { c -= 0x10000; out += char16_t(0xD800 + (c >> 10)); out += char16_t(0xDC00 + (c & 0x3FF)); }
        else out += char16_t(c);
    }
    return out;
}

void ErrorInfo::set(int32_t f, int32_t c, const std::string& m, const std::string& h)
{
    facility = f; code = c; message8 = m; hint8 = h;
    message = from_utf8(m); hint = from_utf8(h);
}

bool stream_read_all(const StreamCallback& s, std::vector<uint8_t>& out)
{
    if (!s.read || (s.canRead && !s.canRead(s.context))) return false;
    if (s.seek && (!s.canSeek || s.canSeek(s.context))) s.seek(0, s.context);
    out.clear();
    uint8_t buf[65536];
    for (;;) {
        int32_t got = 0;
        if (!s.read(buf, sizeof buf, &got, s.context)) return false;
        if (got <= 0) return true;
        out.insert(out.end(), buf, buf + got);
    }
}

bool stream_write(const StreamCallback& s, const uint8_t* data, size_t size)
{
    return s.write && s.write(data, int32_t(size), s.context);
}

bool read_file(const std::string& path, std::vector<uint8_t>& out)
{
    std::ifstream f(path, std::ios::binary);
    if (!f) return false;
    out.assign(std::istreambuf_iterator<char>(f), std::istreambuf_iterator<char>());
    return true;
}

static bool put_file(const std::string& path, const void* data, size_t size, std::ios::openmode mode)
{
    std::ofstream f(path, std::ios::binary | mode);
    if (!f) return false;
    f.write(static_cast<const char*>(data), size);
    return bool(f);
}

bool write_file(const std::string& path, const void* data, size_t size) { return put_file(path, data, size, std::ios::trunc); }
bool append_file(const std::string& path, const void* data, size_t size) { return put_file(path, data, size, std::ios::app); }

bool write_file_at(const std::string& path, int64_t offset, const void* data, size_t size)
{
    std::fstream f(path, std::ios::binary | std::ios::in | std::ios::out);
    f.seekp(offset);
    f.write(static_cast<const char*>(data), size);
    return bool(f);
}

} // namespace stub
