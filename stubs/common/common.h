// Stand-in support shared by the SolteLin stand-in libraries (not a SolteLin engine):
// reference counting, ErrorInfo, UTF-16/UTF-8 strings, reading and writing through a
// managed StreamCallback, small file helpers.
#pragma once
#include <atomic>
#include <cstdint>
#include <string>
#include <vector>

#define STUB_EXPORT extern "C" __attribute__((visibility("default")))

namespace stub {

// Every object handed to managed code derives from RefObject: created with one reference,
// released (atomically, possibly on the finalizer thread) through ref_release.
struct RefObject {
    std::atomic<int32_t> refs{1};
    virtual ~RefObject() {}
};
template <class T> T* retain(T* o) { if (o) o->refs.fetch_add(1); return o; }
void ref_release(void* obj); // NULL is accepted

// UTF-16 (char16_t, never wchar_t) and UTF-8 helpers; a NULL pointer gives an empty string.
std::u16string u16(const char16_t* s);
std::string to_utf8(const std::u16string& s);
std::u16string from_utf8(const std::string& s);

// ErrorInfo: code, facility, message and hint, readable as UTF-16 or UTF-8.
struct ErrorInfo {
    int32_t code = 0;
    int32_t facility = 0;
    std::u16string message, hint;
    std::string message8, hint8;
    void set(int32_t facility, int32_t code, const std::string& message, const std::string& hint = "");
    void clear() { set(0, 0, "", ""); }
};

// The managed StreamCallback shape (StreamProxy): context first, every callback gets it back last.
struct StreamCallback {
    void* context;
    int32_t (*open)(void*);
    void (*close)(void*);
    int32_t (*isOpen)(void*);
    int32_t (*canRead)(void*);
    int32_t (*canWrite)(void*);
    int32_t (*canSeek)(void*);
    int32_t (*read)(uint8_t* buffer, int32_t size, int32_t* totalRead, void*);
    int32_t (*write)(const uint8_t* data, int32_t size, void*);
    int64_t (*size)(void*);
    int64_t (*position)(void*);
    int32_t (*seek)(int64_t position, void*);
};
// Reads the stream from its start to its end; false when it cannot be read.
bool stream_read_all(const StreamCallback& s, std::vector<uint8_t>& out);
bool stream_write(const StreamCallback& s, const uint8_t* data, size_t size);

bool read_file(const std::string& path, std::vector<uint8_t>& out);
bool write_file(const std::string& path, const void* data, size_t size);
bool append_file(const std::string& path, const void* data, size_t size);
// Writes at offset in an existing file; a gap past its end reads back as zeros.
bool write_file_at(const std::string& path, int64_t offset, const void* data, size_t size);

} // namespace stub
