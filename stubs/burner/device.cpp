// Stand-in for the SolteLin Burner engine (libSolteLinBurnerNative), not the engine itself:
// Device identity, features, media queries, disc reads (DiscInfo, TrackInfoEx, Toc, RawToc,
// SessionInfo, MediaInfo), speeds and controls, all computed from the simulated drive folder.
#include "burner.h"
#include <algorithm>
#include <cstring>

using namespace burner;

// The handle's disc; false with MediumNotPresent on the device when no disc is loaded.
static bool disc_of(void* p, Disc& d)
{
    d = load_disc(drive_of(p));
    return d.present() ? ok(p) : fail(p, FacDevice, DeviceMediumNotPresent, "no disc in drive " + std::to_string(d.drive));
}

BURNER_STR_GET(Device, description)
BURNER_STR_GET(Device, vendor)
BURNER_STR_GET(Device, productId)
BURNER_STR_GET(Device, revision)
BURNER_STR_GET(Device, vendorSpecific)
BURNER_STR_GET(Device, scsiAddress)
BURNER_STR_GET(Device, systemPath)
BURNER_SETCALLBACK(Device, DeviceCallback)
BURNER_INT(Device, int32_t, streaming, setStreaming)
BURNER_INT(Device, int32_t, bdWriteVerify, setBDWriteVerify)
BURNER_INT(Device, int32_t, dvdWriteVerify, setDVDWriteVerify)
BURNER_INT_GET(Device, int32_t, internalCacheUsedSpace)
STUB_EXPORT int32_t Device_internalCacheCapacity(void* p) { return 2 * 1024 * 1024; }
STUB_EXPORT uint16_t Device_driveLetter(void* p) { return 0; } // no drive letters on this system
STUB_EXPORT void* Device_deviceHandle(void* p) { return reinterpret_cast<void*>(intptr_t(drive_of(p) + 1)); }

// ---- features: the simulated recorder reads and writes every CD, DVD and BD kind -------------
#define CD_FEATURES(X) X(CDFeatures, canReadCDR) X(CDFeatures, canReadCDRW) X(CDFeatures, canReadCDRom) \
    X(CDFeatures, canReadCDText) X(CDFeatures, canReadPackedRWChannel) X(CDFeatures, canReadRawRWChannel) \
    X(CDFeatures, canTestWrite) X(CDFeatures, canWriteCDR) X(CDFeatures, canWriteCDRW) X(CDFeatures, canWritePacket) \
    X(CDFeatures, canWriteRawDao) X(CDFeatures, canWriteRawDaoWithPQ) X(CDFeatures, canWriteRawDaoWithPW) \
    X(CDFeatures, canWriteRawDaoWithRawPW) X(CDFeatures, canWriteSao) X(CDFeatures, canWriteTao)
#define DVD_FEATURES(X) X(DVDFeatures, canReadDVDMinusR) X(DVDFeatures, canReadDVDMinusRDL) X(DVDFeatures, canReadDVDMinusRW) \
    X(DVDFeatures, canReadDVDPlusR) X(DVDFeatures, canReadDVDPlusRDL) X(DVDFeatures, canReadDVDPlusRW) \
    X(DVDFeatures, canReadDVDRam) X(DVDFeatures, canReadDVDRom) X(DVDFeatures, canWriteDVDMinusR) \
    X(DVDFeatures, canWriteDVDMinusRDL) X(DVDFeatures, canWriteDVDMinusRW) X(DVDFeatures, canWriteDVDPlusR) \
    X(DVDFeatures, canWriteDVDPlusRDL) X(DVDFeatures, canWriteDVDPlusRW) X(DVDFeatures, canWriteDVDRam)
#define BD_FEATURES(X) X(BDFeatures, canReadBDR) X(BDFeatures, canReadBDRE) X(BDFeatures, canReadBDRom) \
    X(BDFeatures, canWriteBDR) X(BDFeatures, canWriteBDRE)
#define FEATURE_GET(Cls, name) BURNER_INT_GET(Cls, int32_t, name)
#define FEATURE_ON(Cls, name) set_int(f, #name, 1);
CD_FEATURES(FEATURE_GET) DVD_FEATURES(FEATURE_GET) BD_FEATURES(FEATURE_GET)

// A features child of the device, filled on first use.
static Obj* features(void* p, const char* kind)
{
    Obj* f = get_obj(p, kind);
    if (f) return f;
    f = child(p, kind, kind);
    if (!strcmp(kind, "CDFeatures")) { CD_FEATURES(FEATURE_ON) }
    else if (!strcmp(kind, "DVDFeatures")) { DVD_FEATURES(FEATURE_ON) }
    else {
        BD_FEATURES(FEATURE_ON)
        // BD versions the drive reads and writes: RE 1-3, R 1-2, ROM 1-2 reading
        const struct { const char* list; int versions; } v[] = { {"bdreReadVersions", 3}, {"bdreWriteVersions", 3},
            {"bdrReadVersions", 2}, {"bdrWriteVersions", 2}, {"bdromReadVersions", 2} };
        for (auto& l : v)
            for (int i = 1; i <= l.versions; ++i) {
                Obj* ver = make("BDVersion");
                set_int(ver, "mediaClass", 1);
                set_int(ver, "mediaVersion", i);
                list_add(child(f, l.list, "BDVersionEnum"), ver);
                stub::ref_release(ver);
            }
    }
    return f;
}
STUB_EXPORT void* Device_cdFeatures(void* p) { return features(p, "CDFeatures"); }
STUB_EXPORT void* Device_dvdFeatures(void* p) { return features(p, "DVDFeatures"); }
STUB_EXPORT void* Device_bdFeatures(void* p) { return features(p, "BDFeatures"); }
BURNER_OBJ_GET(BDFeatures, bdreReadVersions)
BURNER_OBJ_GET(BDFeatures, bdreWriteVersions)
BURNER_OBJ_GET(BDFeatures, bdrReadVersions)
BURNER_OBJ_GET(BDFeatures, bdrWriteVersions)
BURNER_OBJ_GET(BDFeatures, bdromReadVersions)
BURNER_LIST_COUNT(BDVersionEnum)
BURNER_LIST_AT(BDVersionEnum, int32_t)
BURNER_INT_GET(BDVersion, int32_t, mediaClass)
BURNER_INT_GET(BDVersion, int32_t, mediaVersion)

// ---- media queries ---------------------------------------------------------------------------
STUB_EXPORT int32_t Device_isMediaBlank(void* p) { Disc d; return disc_of(p, d) && d.blank(); }
STUB_EXPORT int32_t Device_isMediaRewritable(void* p) { Disc d; return disc_of(p, d) && profile_rewritable(d.profile); }
STUB_EXPORT int32_t Device_isMediaFormatted(void* p) { Disc d; return disc_of(p, d) && d.formatted; }
STUB_EXPORT int32_t Device_isMediaCD(void* p) { Disc d; return disc_of(p, d) && profile_cd(d.profile); }
STUB_EXPORT int32_t Device_isMediaDVD(void* p) { Disc d; return disc_of(p, d) && profile_dvd(d.profile); }
STUB_EXPORT int32_t Device_isMediaBD(void* p) { Disc d; return disc_of(p, d) && profile_bd(d.profile); }
STUB_EXPORT int32_t Device_mediaProfile(void* p) { Disc d; disc_of(p, d); return d.profile; }
STUB_EXPORT int32_t Device_mediaState(void* p) { Disc d; return disc_of(p, d) ? 0 : 1; } // MediaReady Present/NotPresent
STUB_EXPORT uint32_t Device_unitReadyState(void* p) { Disc d; return disc_of(p, d) ? 0 : DeviceMediumNotPresent; }
STUB_EXPORT int64_t Device_mediaCapacity(void* p) { Disc d; disc_of(p, d); return profile_capacity(d.profile); }
STUB_EXPORT int64_t Device_mediaFreeSpace(void* p) { Disc d; disc_of(p, d); return free_blocks(d); }
STUB_EXPORT int64_t Device_mediaLayerCapacity(void* p)
{
    Disc d;
    disc_of(p, d);
    return profile_capacity(d.profile) / (profile_dual_layer(d.profile) ? 2 : 1);
}
STUB_EXPORT int32_t Device_newTrackStartAddress(void* p) { Disc d; return disc_of(p, d) ? next_writable(d) : 0; }
STUB_EXPORT int32_t Device_newSessionStartAddress(void* p)
{
    Disc d;
    if (!disc_of(p, d)) return 0;
    return O(p)->ints.count("newSessionStartAddress") ? int32_t(get_int(p, "newSessionStartAddress")) : next_writable(d);
}
STUB_EXPORT void Device_setNewSessionStartAddress(void* p, int32_t lba) { set_int(p, "newSessionStartAddress", lba); }

// ---- disc reads ------------------------------------------------------------------------------
STUB_EXPORT void* Device_readDiscInfo(void* p)
{
    Disc d;
    if (!disc_of(p, d)) return nullptr;
    Obj* i = make("DiscInfo");
    set_int(i, "discStatus", d.blank() ? 0 : d.closed ? 2 : 1);
    set_int(i, "sessionState", d.blank() ? 0 : d.sessionOpen ? 1 : 3);
    set_int(i, "firstTrack", d.blank() ? 0 : d.tracks.front().number);
    set_int(i, "lastTrack", d.blank() ? 0 : d.tracks.back().number);
    set_int(i, "sessions", session_count(d));
    set_int(i, "isErasable", profile_rewritable(d.profile));
    return i;
}
BURNER_INT_GET(DiscInfo, int32_t, discStatus)
BURNER_INT_GET(DiscInfo, int32_t, firstTrack)
BURNER_INT_GET(DiscInfo, int32_t, lastTrack)
BURNER_INT_GET(DiscInfo, int32_t, sessions)
BURNER_INT_GET(DiscInfo, int32_t, isErasable)
BURNER_INT_GET(DiscInfo, int32_t, sessionState)

// Track n as written, or the next (blank, invisible) track of a disc that is not closed.
STUB_EXPORT void* Device_readTrackInfoEx(void* p, uint16_t n)
{
    Disc d;
    if (!disc_of(p, d)) return nullptr;
    const Track* t = find_track(d, n);
    int32_t next = d.blank() ? 1 : d.tracks.back().number + 1;
    if (!t && (n != next || d.closed))
        return fail(p, FacDevice, DeviceInvalidParameters, "no track " + std::to_string(n) + " on the disc"), nullptr;
    Obj* i = make("TrackInfoEx");
    set_int(i, "trackNumber", n);
    set_int(i, "sessionNumber", t ? t->session : session_count(d) + (d.sessionOpen ? 0 : 1));
    set_int(i, "address", t ? t->start : next_writable(d));
    set_int(i, "trackSize", t ? t->blocks : free_blocks(d));
    set_int(i, "recordedSize", t ? t->blocks : 0);
    set_int(i, "freeBlocks", t ? 0 : free_blocks(d));
    set_int(i, "isBlank", !t);
    set_int(i, "isNWAValid", !t);
    set_int(i, "nextWritableAddress", t ? 0 : next_writable(d));
    set_int(i, "isLRAValid", t != nullptr);
    set_int(i, "lastRecordedAddress", t ? t->start + t->blocks - 1 : 0);
    set_int(i, "isAudio", t && t->audio);
    set_int(i, "isData", t && !t->audio);
    set_int(i, "trackMode", t && !t->audio ? 4 : 0);
    return i;
}
BURNER_INT_GET(TrackInfoEx, int32_t, address)
BURNER_INT_GET(TrackInfoEx, int32_t, lastLayerJumpAddress)
BURNER_INT_GET(TrackInfoEx, int32_t, nextLayerJumpAddress)
BURNER_INT_GET(TrackInfoEx, int32_t, lastRecordedAddress)
BURNER_INT_GET(TrackInfoEx, int32_t, nextWritableAddress)
BURNER_INT_GET(TrackInfoEx, int32_t, sessionNumber)
BURNER_INT_GET(TrackInfoEx, int32_t, trackNumber)
BURNER_INT_GET(TrackInfoEx, uint32_t, freeBlocks)
BURNER_INT_GET(TrackInfoEx, uint32_t, packetSize)
BURNER_INT_GET(TrackInfoEx, uint32_t, recordedSize)
BURNER_INT_GET(TrackInfoEx, uint32_t, trackSize)
BURNER_INT_GET(TrackInfoEx, int32_t, isAudio)
BURNER_INT_GET(TrackInfoEx, int32_t, isBlank)
BURNER_INT_GET(TrackInfoEx, int32_t, isData)
BURNER_INT_GET(TrackInfoEx, int32_t, isFixedPacket)
BURNER_INT_GET(TrackInfoEx, int32_t, isLRAValid)
BURNER_INT_GET(TrackInfoEx, int32_t, isNWAValid)
BURNER_INT_GET(TrackInfoEx, int32_t, isPacket)
BURNER_INT_GET(TrackInfoEx, int32_t, isReserved)
BURNER_INT_GET(TrackInfoEx, int32_t, layerJumpRecordingStatus)
BURNER_INT_GET(TrackInfoEx, uint8_t, trackMode)

// A Toc of the tracks of one session, or of all when session is 0.
static void* make_toc(const Disc& d, int session)
{
    Obj* toc = make("Toc");
    Obj* list = child(toc, "tracks", "TrackInfoList");
    for (const Track& t : d.tracks) {
        if (session && t.session != session) continue;
        Obj* i = make("TrackInfo");
        set_int(i, "address", t.start);
        set_int(i, "ctl", t.audio ? 0 : 4);
        set_int(i, "isAudio", t.audio);
        set_int(i, "isData", !t.audio);
        set_int(i, "sessionNumber", t.session);
        set_int(i, "trackNumber", t.number);
        if (list->items.empty()) set_int(toc, "firstTrack", t.number);
        set_int(toc, "lastTrack", t.number);
        list_add(list, i);
        stub::ref_release(i);
    }
    return toc;
}
STUB_EXPORT void* Device_readToc(void* p) { Disc d; return disc_of(p, d) ? make_toc(d, 0) : nullptr; }
STUB_EXPORT void* Device_readTocFromSession(void* p, uint8_t session)
{
    Disc d;
    if (!disc_of(p, d)) return nullptr;
    if (session < 1 || session > session_count(d))
        return fail(p, FacDevice, DeviceInvalidParameters, "no session " + std::to_string(session) + " on the disc"), nullptr;
    return make_toc(d, session);
}
BURNER_INT_GET(Toc, int32_t, firstTrack)
BURNER_INT_GET(Toc, int32_t, lastTrack)
BURNER_OBJ_GET(Toc, tracks)
BURNER_LIST_COUNT(TrackInfoList)
BURNER_LIST_AT(TrackInfoList, int32_t)
BURNER_INT_GET(TrackInfo, uint32_t, address)
BURNER_INT_GET(TrackInfo, uint8_t, ctl)
BURNER_INT_GET(TrackInfo, int32_t, isAudio)
BURNER_INT_GET(TrackInfo, int32_t, isData)
BURNER_INT_GET(TrackInfo, int32_t, isFixedPacket)
BURNER_INT_GET(TrackInfo, int32_t, isPacketMode)
BURNER_INT_GET(TrackInfo, int32_t, sessionNumber)
BURNER_INT_GET(TrackInfo, int32_t, trackNumber)

// Raw TOC: per session the A0 (first track), A1 (last track) and A2 (lead-out) points, then one
// point per track, addresses as MSF with the 150-block offset.
static void raw_point(Obj* list, int session, int control, int point, int32_t lba, int pmin = -1)
{
    Obj* r = make("RawTocTrack");
    lba += 150;
    set_int(r, "sessionNumber", session);
    set_int(r, "adr", 1);
    set_int(r, "control", control);
    set_int(r, "point", point);
    set_int(r, "pMin", pmin >= 0 ? pmin : lba / 4500);
    set_int(r, "pSec", pmin >= 0 ? 0 : lba / 75 % 60);
    set_int(r, "pFrame", pmin >= 0 ? 0 : lba % 75);
    list_add(list, r);
    stub::ref_release(r);
}
STUB_EXPORT void* Device_readRawToc(void* p)
{
    Disc d;
    if (!disc_of(p, d)) return nullptr;
    Obj* raw = make("RawToc");
    Obj* list = child(raw, "tracks", "RawTocTrackList");
    set_int(raw, "firstSession", d.blank() ? 0 : 1);
    set_int(raw, "lastSession", session_count(d));
    for (int s = 1; s <= session_count(d); ++s) {
        std::vector<const Track*> in;
        for (const Track& t : d.tracks)
            if (t.session == s) in.push_back(&t);
        int control = in.front()->audio ? 0 : 4;
        raw_point(list, s, control, 0xA0, 0, in.front()->number);
        raw_point(list, s, control, 0xA1, 0, in.back()->number);
        raw_point(list, s, control, 0xA2, in.back()->start + in.back()->blocks);
        for (const Track* t : in) raw_point(list, s, t->audio ? 0 : 4, t->number, t->start);
    }
    return raw;
}
BURNER_INT_GET(RawToc, int32_t, firstSession)
BURNER_INT_GET(RawToc, int32_t, lastSession)
BURNER_OBJ_GET(RawToc, tracks)
BURNER_LIST_COUNT(RawTocTrackList)
BURNER_LIST_AT(RawTocTrackList, int32_t)
STUB_EXPORT void* CreateRawTocTrack() { return make("RawTocTrack"); }
BURNER_INT(RawTocTrack, uint8_t, sessionNumber, setSessionNumber)
BURNER_INT(RawTocTrack, uint8_t, adr, setAdr)
BURNER_INT(RawTocTrack, uint8_t, control, setControl)
BURNER_INT(RawTocTrack, uint8_t, tno, setTno)
BURNER_INT(RawTocTrack, uint8_t, point, setPoint)
BURNER_INT(RawTocTrack, uint8_t, min, setMin)
BURNER_INT(RawTocTrack, uint8_t, sec, setSec)
BURNER_INT(RawTocTrack, uint8_t, frame, setFrame)
BURNER_INT(RawTocTrack, uint8_t, pMin, setPMin)
BURNER_INT(RawTocTrack, uint8_t, pSec, setPSec)
BURNER_INT(RawTocTrack, uint8_t, pFrame, setPFrame)

STUB_EXPORT void* Device_readSessionInfo(void* p)
{
    Disc d;
    if (!disc_of(p, d)) return nullptr;
    Obj* i = make("SessionInfo");
    int last = session_count(d);
    set_int(i, "firstSession", d.blank() ? 0 : 1);
    set_int(i, "lastSession", last);
    for (const Track& t : d.tracks)
        if (t.session == last) {
            set_int(i, "firstTrackInLastSession", t.number);
            set_int(i, "lastSessionStartAddress", t.start);
            break;
        }
    return i;
}
BURNER_INT_GET(SessionInfo, int32_t, firstSession)
BURNER_INT_GET(SessionInfo, int32_t, lastSession)
BURNER_INT_GET(SessionInfo, int32_t, firstTrackInLastSession)
BURNER_INT_GET(SessionInfo, int32_t, lastSessionStartAddress)

// MediaInfo: the DVD+ part for DVD+ media, the DVD- part for DVD-/RAM media, the BD part for BD.
STUB_EXPORT void* Device_readMediaInfo(void* p)
{
    Disc d;
    if (!disc_of(p, d)) return nullptr;
    Obj* i = make("MediaInfo");
    std::string type = profile_name(d.profile);
    Obj* part = nullptr;
    if (profile_bd(d.profile)) {
        part = child(i, "bdInfo", "BDMediaInfo");
    } else if (profile_dvd(d.profile)) {
        bool plus = type.compare(0, 7, "DvdPlus") == 0;
        part = child(child(i, "dvdInfo", "DVDMediaInfo"), plus ? "plusInfo" : "minusInfo", plus ? "DVDPlusMediaInfo" : "DVDMinusMediaInfo");
    }
    if (part) {
        set_str8(part, "manufacturerID", "SOLTELIN");
        set_str8(part, "mediaTypeID", type);
        set_int(part, "productRevision", 1);
        set_str8(part, "manufacturerID1", "SOLTELIN");
        set_str8(part, "manufacturerID2", type);
    }
    return i;
}
BURNER_OBJ_GET(MediaInfo, bdInfo)
BURNER_OBJ_GET(MediaInfo, dvdInfo)
BURNER_INT_GET(MediaInfo, int32_t, isDVDCprm)
BURNER_INT_GET(MediaInfo, int32_t, isDVDCssCppm)
BURNER_OBJ_GET(DVDMediaInfo, plusInfo)
BURNER_OBJ_GET(DVDMediaInfo, minusInfo)
BURNER_STR_GET(DVDPlusMediaInfo, manufacturerID)
BURNER_STR_GET(DVDPlusMediaInfo, mediaTypeID)
BURNER_INT_GET(DVDPlusMediaInfo, int32_t, productRevision)
BURNER_STR_GET(BDMediaInfo, manufacturerID)
BURNER_STR_GET(BDMediaInfo, mediaTypeID)
BURNER_INT_GET(BDMediaInfo, int32_t, productRevision)
BURNER_STR_GET(DVDMinusMediaInfo, manufacturerID1)
BURNER_STR_GET(DVDMinusMediaInfo, manufacturerID2)
// ID3: the first six bytes of the media type, into the caller's buffer.
STUB_EXPORT void DVDMinusMediaInfo_manufacturerID3(void* p, BufferData* b)
{
    std::string id = str8(p, "manufacturerID2");
    id.resize(6, ' ');
    memcpy(b->buffer, id.data(), std::min<uint32_t>(6, b->bufferSizeInBytes));
}

// ---- speeds: multiples of the media's 1x rate --------------------------------------------------
static double speed1x(int32_t profile) { return profile_cd(profile) ? 176.4 : profile_bd(profile) ? 4496 : 1385; }
static std::vector<int> write_factors(int32_t profile)
{
    if (profile_cd(profile)) return profile_rewritable(profile) ? std::vector<int>{10, 4} : std::vector<int>{48, 24, 16};
    if (profile_bd(profile)) return profile_rewritable(profile) ? std::vector<int>{2} : std::vector<int>{12, 6, 4};
    return profile_rewritable(profile) ? std::vector<int>{8, 4} : std::vector<int>{16, 8, 4};
}
static int read_factor(int32_t profile) { return profile_cd(profile) ? 48 : profile_bd(profile) ? 12 : 16; }
static int32_t kb(int32_t profile, int factor) { return int32_t(speed1x(profile) * factor + 0.5); }

STUB_EXPORT int32_t Device_maxReadSpeedKb(void* p) { Disc d; return disc_of(p, d) ? kb(d.profile, read_factor(d.profile)) : 0; }
STUB_EXPORT int32_t Device_maxWriteSpeedKb(void* p) { Disc d; return disc_of(p, d) ? kb(d.profile, write_factors(d.profile)[0]) : 0; }
// The read speed asked for, at most the maximum (the maximum when none was asked for).
STUB_EXPORT int32_t Device_readSpeedKb(void* p)
{
    int32_t max = Device_maxReadSpeedKb(p);
    return O(p)->ints.count("readSpeedKb") ? std::min(max, int32_t(get_int(p, "readSpeedKb"))) : max;
}
STUB_EXPORT void Device_setReadSpeedKb(void* p, int32_t v) { set_int(p, "readSpeedKb", v); }
// The fastest write speed of the media not above the one asked for (the slowest when all are).
STUB_EXPORT int32_t Device_writeSpeedKb(void* p)
{
    Disc d;
    if (!disc_of(p, d)) return 0;
    std::vector<int> f = write_factors(d.profile);
    int32_t want = O(p)->ints.count("writeSpeedKb") ? int32_t(get_int(p, "writeSpeedKb")) : INT32_MAX;
    for (int x : f)
        if (kb(d.profile, x) <= want) return kb(d.profile, x);
    return kb(d.profile, f.back());
}
STUB_EXPORT void Device_setWriteSpeedKb(void* p, int32_t v) { set_int(p, "writeSpeedKb", v); }
STUB_EXPORT int32_t Device_writeTransferRate(void* p) { return Device_writeSpeedKb(p); }

// Never NULL (the wrapper counts it unchecked): empty without a disc.
STUB_EXPORT void* Device_createWriteSpeedEnumerator(void* p)
{
    Obj* e = make("SpeedEnum");
    Disc d;
    if (!disc_of(p, d)) return e;
    for (int x : write_factors(d.profile)) {
        Obj* s = make("SpeedDescriptor");
        set_int(s, "transferRateKB", kb(d.profile, x));
        set_dbl(s, "transferRate1xKB", speed1x(d.profile));
        set_int(s, "rotationControl", profile_cd(d.profile) && x >= 24 ? 1 : 0); // CAV on fast CD speeds
        list_add(e, s);
        stub::ref_release(s);
    }
    return e;
}
BURNER_LIST_COUNT(SpeedEnum)
BURNER_LIST_AT(SpeedEnum, int32_t)
BURNER_INT_GET(SpeedDescriptor, int32_t, transferRateKB)
BURNER_DBL_GET(SpeedDescriptor, transferRate1xKB)
BURNER_INT_GET(SpeedDescriptor, int32_t, rotationControl)

// ---- controls ----------------------------------------------------------------------------------
STUB_EXPORT int32_t Device_lockMedia(void* p, int32_t lock) { set_int(p, "locked", lock); return ok(p); }
STUB_EXPORT int32_t Device_eject(void* p, int32_t out, int32_t unlock)
{
    if (unlock) set_int(p, "locked", 0);
    if (out && get_int(p, "locked"))
        return fail(p, FacDevice, DeviceMediumRemovalPrevented, "the medium is locked");
    return eject(static_cast<Device*>(p), out);
}
STUB_EXPORT void Device_refresh(void* p) { ok(p); } // the drive folder is read afresh on every query
// Reset: speeds back to the maximum, the tray unlocked.
STUB_EXPORT int32_t Device_reset(void* p)
{
    O(p)->ints.erase("readSpeedKb");
    O(p)->ints.erase("writeSpeedKb");
    set_int(p, "locked", 0);
    return ok(p);
}
STUB_EXPORT int32_t Device_dismount(void* p) { Disc d; return disc_of(p, d); }
