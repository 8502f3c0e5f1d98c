using System;

namespace SolteLin.AVBlocks
{
    public enum AVBlocksError
    {
        UnlicensedFeature = 9,

        [Obsolete("Replaced by SolteLin.AVBlocks.CodecError.Failed")]
        Failed = 2147418112,
        [Obsolete("Replaced by SolteLin.AVBlocks.CodecError.Null")]
        NullReference = 2147418113,
        [Obsolete("Replaced by SolteLin.AVBlocks.CodecError.InvalidParams")]
        InvalidParams = 2147418114,
        [Obsolete("Replaced by SolteLin.AVBlocks.CodecError.Alloc")]
        Alloc = 2147418115,
        [Obsolete("Replaced by SolteLin.AVBlocks.CodecError.NotImplemented")]
        NotImplemented = 2147418116,
        [Obsolete("Replaced by SolteLin.AVBlocks.CodecError.InvalidOperation")]
        InvalidOperation = 2147418117,
        [Obsolete("Replaced by SolteLin.AVBlocks.CodecError.Unsupported")]
        UnsupportedFormat = 2147418118,
        [Obsolete("Replaced by SolteLin.AVBlocks.CodecError.MissingDependency")]
        MissingDependency = 2147418119,
    }

    [Flags]
    public enum AudioChannelFlags
    {
        None = 0,
        Left = 0x0001,
        Right = 0x0002,
        Center = 0x0004,
        LFE = 0x0008,
        BackLeft = 0x0010,
        BackRight = 0x0020,
        LeftCenter = 0x0040,
        RightCenter = 0x0080,
        BackCenter = 0x0100,
        SideLeft = 0x0200,
        SideRight = 0x0400,
        TopCenter = 0x0800,
        TopFrontLeft = 0x1000,
        TopFrontCenter = 0x2000,
        TopFrontRight = 0x4000,
        TopBackLeft = 0x8000,
        TopBackCenter = 0x00010000,
        TopBackRight = 0x00020000,

        // Channel layouts
        LayoutMono = Center,
        LayoutStereo = Left + Right,
        Layout2p1 = LayoutStereo + LFE,
        LayoutSurround = LayoutStereo + Center + BackCenter,
        LayoutQuad = LayoutStereo + BackLeft + BackRight,
        Layout4p1 = LayoutQuad + LFE,
        Layout5p1 = LayoutQuad + Center + LFE,
        Layout7p1Surround = Layout5p1Surround + BackLeft + BackRight,
        Layout5p1Surround = LayoutStereo + Center + LFE + SideLeft + SideRight,
        Layout7p1 = Layout5p1 + LeftCenter + RightCenter,
    }

    public enum BitrateMode
    {
        Unknown = 0,
        CBR = 1,
        VBR = 2,
        ABR = 3,
    }

    public enum CodecError
    {
        Init = 1,
        [Obsolete("Replaced by CodecError.Init")]
        Open = Init,
        NoConfigData = 2,
        NoOutput = 3,
        OutputBufferNotEnough = 4,
        Unsupported = 5,
        [Obsolete("Replaced by CodecError.Unsupported")]
        UnsupportedCodecProfile = Unsupported,
        Failed = 6,
        NotInitialized = 7,
        Null = 8,
        EOS = 9,
        Alloc = 10,
        InvalidStream = 11,
        NotImplemented = 12,
        InvalidParams = 13,
        InvalidOperation = 14,
        MissingDependency = 15,
        StreamOpen = 16,
        StreamRead = 17,
        StreamWrite = 18,
        StreamSeek = 19,
    }

    public enum ColorFormat
    {
        Unknown = 0,
        YV12 = 1,		// ( 4:2:0 )
        NV12 = 2,       // same as YV12 but the U and V 1-byte components are interleaved (used by DxVA)
        YUY2 = 3,       // YUV 4:2:2 packed format
        UYVY = 4,		// YUV 4:2:2 packed format
        YUV411 = 5,		// Same as Y41P
        YUV420 = 6,		// Same as YV12
        YUV422 = 7,		// YUV 4:2:2 planar format
        YUV444 = 8,		// YUV 4:4:4 planar format
        Y411 = 9,		// YUV 4:1:1 packed
        Y41P = 10,		// YUV 4:1:1 packed
        BGR32 = 11,     // Windows uncompressed 32-bit RGB (has alpha)
        BGR24 = 12,     // Windows uncompressed 24-bit RGB
        BGR565 = 13,    // Windows uncompressed 16-bit RGB (5 bits per R and B, 6 bits for G)
        BGR555 = 14,    // Windows uncompressed 16-bit RGB (5 bits per R, G, and B)
        BGR444 = 15,    // Windows uncompressed 16-bit RGB (4 bits per R, G, and B)
        GRAY = 16,      // Windows uncompressed monochrome

        YUV420A = 17,   // Windows planar 4:2:0, plus alpha plane
        YUV422A = 18,   // Windows planar 4:2:2, plus alpha plane
        YUV444A = 19,   // Windows planar 4:4:4, plus alpha plane

        YVU9 = 20		// YUV 9-bit planar
    }

    public enum DeinterlacingMethod
    {
        NoDeinterlacing = 0,
        Duplicate = 1,
        Blend = 2,
        Median = 3,
        EdgeDetect = 4,
        MedianThreshold = 5,
        CAVT = 6
    }

    [Obsolete("Not used anymore")]
    public enum DemuxerError
    {
        Open = 1,
        Read = 2
    }

    public enum ErrorFacility
    {
        Success = 0,
        SystemWindows = 1,
        SystemMacOSStatus = 2,
        SystemMacMach = 3,
        SystemPosix = 4,
        AVBlocks = 5,
        Transcoder = 6,
        Codec = 9,

        [Obsolete("Not used anymore")]
        Demuxer = 2147418112,
        [Obsolete("Not used anymore")]
        Muxer = 2147418113,
        [Obsolete("Not used anymore")]
        MediaInfo = 2147418114,
        [Obsolete("Not used anymore")]
        Stream = 2147418115,
        [Obsolete("Not used anymore")]
        Block = 2147418116
    }

    public enum H264DeblockingFilter
    {
        All = 0,
        Off = 1,
        InSlice = 2,
    }

    public enum H264DirectPredMode
    {
        Temporal = 0,
        Spatial = 1,
    }

    public enum H264EntropyCodingMode
    {
        CAVLC = 0,
        CABAC = 1,
    }

    public enum H264MeMethod
    {
        Full = 0,
        ClassicLog = 1,
        Log = 2,
        EPZS = 3,
        FullOrthogonal = 4,
        LogOrthogonal = 5,
        TTS = 6,
        UMH = 8,
    }

    public enum H264MeSplitMode
    {
        Only16x16 = 0,
        DownTo8x8 = 1,
        DownTo4x4 = 2,
    }

    public enum H264PicCodingType
    {
        Frames = 0,
        Fields = 1,
    }

    public enum H264Profile
    {
        None = 0,
        Baseline = 66,
        Main = 77,
        High = 100,
        High10 = 110,
        High422 = 122,
        High444 = 144,
    }

    public enum H264RateControlMethod
    {
        ABR = 2,
        ConstantQuant = 3
    }

    public enum InterpolationMethod
    {
        Unknown = 0,
        NearestNeighbor = 1,
        Linear = 2,
        Cubic = 4,
        Super = 8,
        Lanczos = 16
    }

    [Flags]
    public enum LicenseStatusFlags
    {
        Ready = 0,
        ValidationInProgress = 1,
        DemoBuild = 2,
    }

    [Obsolete("Not used anymore")]
    public enum MediaInfoError
    {
        NoInput = 1,
    }

    [Flags]
    public enum MediaSampleFlags
    {
        None = 0,
        KeyFrame = 0x0001,
        Bos = 0x0002,
        Eos = 0x0004
    }

    public enum MediaType
    {
        Unknown = 0,
        Audio = 1,
        Video = 2,
        Text = 3,
        Data = 4,
    }

    public enum MetaPictureType
    {
        Other = 0,
        FileIcon = 1,
        OtherFileIcon = 2,
        FrontCover = 3,
        BackCover = 4,
        LeafletPage = 5,
        Media = 6,
        LeadArtist = 7,
        Artist = 8,
        Conductor = 9,
        Band = 10,
        Composer = 11,
        TextWriter = 12,
        RecordingLocation = 13,
        DuringRecording = 14,
        //note="during performance" means "on stage"
        DuringPerformance = 15,
        //note="video capture" means the moment right before or during the performance
        VideoCapture = 16,
        BrightColoredFish = 17,
        Illustration = 18,
        ArtistLogotype = 19,
        PublisherLogotype = 20
    }

    [Obsolete("Not used anymore")]
    public enum MuxerError
    {
        Open = 1,
        Write = 2,
        Stop = 3
    }

    [Flags]
    public enum PcmFlags
    {
        None = 0x00000000,
        Unsigned = 0x00000001,
        Float = 0x00000002,
        BigEndian = 0x00000004,
        NonInterleaved = 0x00000008
    }

    public enum PictureType
    {
        None = 0,
        I = 1,
        P = 2,
        B = 3,
        D = 4,
    }

    public static class PinConnection
    {
        public const int Disabled = -1;
        public const int Auto = 0;
    }

    public static class Preset
    {
        // Video - DVD
        public const string DVD_PAL_4x3_MP2 = "dvd.pal.4x3.mp2";
        public const string DVD_PAL_16x9_MP2 = "dvd.pal.16x9.mp2";
        public const string DVD_NTSC_4x3_PCM = "dvd.ntsc.4x3.pcm";
        public const string DVD_NTSC_4x3_MP2 = "dvd.ntsc.4x3.mp2";
        public const string DVD_NTSC_16x9_PCM = "dvd.ntsc.16x9.pcm";
        public const string DVD_NTSC_16x9_MP2 = "dvd.ntsc.16x9.mp2";

        // Audio
        public const string AAC = "aac";

        public const string AppleTV_H264_480p = "appletv.h264.480p";
        public const string AppleTV_MPEG4_480p = "appletv.mpeg4.480p";
        public const string AppleTV_H264_720p = "appletv.h264.720p";
        public const string WAV_AudioCD = "wav.audiocd";
        public const string MP4_H264_AAC = "mp4.h264.aac";
        public const string MP4_FAST_H264_AAC = "mp4.fast.h264.aac";
        public const string iPad_H264_576p = "ipad.mp4.h264.576p";
        public const string iPad_H264_720p = "ipad.mp4.h264.720p";
        public const string iPad_MPEG4_480p = "ipad.mp4.mpeg4.480p";
        public const string AppleLiveStreaming_H264_480p = "apple.ts.h264.480p";
        public const string AppleLiveStreaming_H264_720p = "apple.ts.h264.720p";
        public const string iPhone_H264_480p = "iphone.mp4.h264.480p";
        public const string iPhone_MPEG4_480p = "iphone.mp4.mpeg4.480p";
        public const string iPod_H264_240p = "ipod.mp4.h264.240p";
        public const string iPod_MPEG4_240p = "ipod.mp4.mpeg4.240p";
        public const string M4A_128kbps = "mp4.aac.44100hz.128kbps";
        public const string M4A_256kbps = "mp4.aac.44100hz.256kbps";
        public const string MP2_DVD = "mp2.dvd";
        public const string MP3_128kbps = "mp3.44100hz.128kbps";
        public const string MP3_256kbps = "mp3.44100hz.256kbps";
        public const string VCD_PAL = "vcd.pal";
        public const string VCD_NTSC = "vcd.ntsc";
        public const string WebM_VP8_Vorbis = "webm.vp8.vorbis";

        // Android devices
        public const string AndroidPhone_H264_360p = "android-phone.mp4.h264.360p";
        public const string AndroidPhone_H264_720p = "android-phone.mp4.h264.720p";
        public const string AndroidTablet_H264_720p = "android-tablet.mp4.h264.720p";
        public const string AndroidTablet_WebM_VP8_720p = "android-tablet.webm.vp8.720p";

        public const string WMA_Standard_CBR_128kbps = "wma.cbr.128kbps";
        public const string WMA_Professional_Q75 = "wma.pro.q75";
        public const string WMA_Professional_Q90 = "wma.pro.q90";
        public const string WMA_Lossless = "wma.lossless";
        public const string OggVorbis_Q4 = "ogg.vorbis.q4";
        public const string OggVorbis_Q8 = "ogg.vorbis.q8";

        // Blu-ray
        public const string BDAV_H264_1920x1080_5994i_PCM = "bdav-h264-1920x1080-59.94i-pcm";
        public const string BDAV_H264_1920x1080_50i_PCM = "bdav-h264-1920x1080-50i-pcm";
        public const string BDAV_H264_1920x1080_24p_PCM = "bdav-h264-1920x1080-24p-pcm";
        public const string BDAV_H264_1920x1080_2398p_PCM = "bdav-h264-1920x1080-23.976p-pcm";

        public const string BDAV_H264_1440x1080_5994i_PCM = "bdav-h264-1440x1080-59.94i-pcm";
        public const string BDAV_H264_1440x1080_50i_PCM = "bdav-h264-1440x1080-50i-pcm";
        public const string BDAV_H264_1440x1080_24p_PCM = "bdav-h264-1440x1080-24p-pcm";
        public const string BDAV_H264_1440x1080_2398p_PCM = "bdav-h264-1440x1080-23.976p-pcm";

        public const string BDAV_H264_1280x720_5994p_PCM = "bdav-h264-1280x720-59.94p-pcm";
        public const string BDAV_H264_1280x720_50p_PCM = "bdav-h264-1280x720-50p-pcm";
        public const string BDAV_H264_1280x720_24p_PCM = "bdav-h264-1280x720-24p-pcm";
        public const string BDAV_H264_1280x720_2398p_PCM = "bdav-h264-1280x720-23.976p-pcm";

        public static class Audio
        {
            public static class AudioCD
            {
                public const string WAV = "wav.audiocd";
            }

            public static class DVD
            {
                public const string MP2 = "mp2.dvd";
            }

            public static class Generic
            {
                public const string AAC = "aac";

                public static class M4A
                {
                    public const string CBR_128kbps = "mp4.aac.44100hz.128kbps";
                    public const string CBR_256kbps = "mp4.aac.44100hz.256kbps";
                }

                public static class MP3
                {
                    public const string CBR_128kbps = "mp3.44100hz.128kbps";
                    public const string CBR_256kbps = "mp3.44100hz.256kbps";
                }

                public static class OggVorbis
                {
                    public const string VBR_Q4 = "ogg.vorbis.q4";
                    public const string VBR_Q8 = "ogg.vorbis.q8";
                }

                public static class WMA
                {
                    public const string Lossless = "wma.lossless";

                    public static class Professional
                    {
                        public const string VBR_Q75 = "wma.pro.q75";
                        public const string VBR_Q90 = "wma.pro.q90";
                    }

                    public static class Standard
                    {
                        public const string CBR_128kbps = "wma.cbr.128kbps";
                    }
                }
            }
        }

        public static class Video
        {
            public static class AndroidPhone
            {
                public const string H264_360p = "android-phone.mp4.h264.360p";
                public const string H264_720p = "android-phone.mp4.h264.720p";
            }

            public static class AndroidTablet
            {
                public const string H264_720p = "android-tablet.mp4.h264.720p";
                public const string WebM_VP8_720p = "android-tablet.webm.vp8.720p";
            }

            public static class AppleLiveStreaming
            {
                public const string H264_480p = "apple.ts.h264.480p";
                public const string H264_720p = "apple.ts.h264.720p";
            }

            public static class AppleTV
            {
                public const string H264_480p = "appletv.h264.480p";
                public const string H264_720p = "appletv.h264.720p";
                public const string MPEG4_480p = "appletv.mpeg4.480p";
            }

            public static class BDAV
            {
                public const string H264_1920x1080_5994i_PCM = "bdav-h264-1920x1080-59.94i-pcm";
                public const string H264_1920x1080_50i_PCM = "bdav-h264-1920x1080-50i-pcm";
                public const string H264_1920x1080_24p_PCM = "bdav-h264-1920x1080-24p-pcm";
                public const string H264_1920x1080_2398p_PCM = "bdav-h264-1920x1080-23.976p-pcm";

                public const string H264_1440x1080_5994i_PCM = "bdav-h264-1440x1080-59.94i-pcm";
                public const string H264_1440x1080_50i_PCM = "bdav-h264-1440x1080-50i-pcm";
                public const string H264_1440x1080_24p_PCM = "bdav-h264-1440x1080-24p-pcm";
                public const string H264_1440x1080_2398p_PCM = "bdav-h264-1440x1080-23.976p-pcm";

                public const string H264_1280x720_5994p_PCM = "bdav-h264-1280x720-59.94p-pcm";
                public const string H264_1280x720_50p_PCM = "bdav-h264-1280x720-50p-pcm";
                public const string H264_1280x720_24p_PCM = "bdav-h264-1280x720-24p-pcm";
                public const string H264_1280x720_2398p_PCM = "bdav-h264-1280x720-23.976p-pcm";
            }

            public static class DVD
            {
                public const string PAL_4x3_MP2 = "dvd.pal.4x3.mp2";
                public const string PAL_16x9_MP2 = "dvd.pal.16x9.mp2";
                public const string NTSC_4x3_PCM = "dvd.ntsc.4x3.pcm";
                public const string NTSC_4x3_MP2 = "dvd.ntsc.4x3.mp2";
                public const string NTSC_16x9_PCM = "dvd.ntsc.16x9.pcm";
                public const string NTSC_16x9_MP2 = "dvd.ntsc.16x9.mp2";
            }

            public static class Fast
            {
                public static class MP4
                {
                    public const string MP4_H264_AAC = "mp4.fast.h264.aac";
                }
            }

            public static class Generic
            {
                public static class MP4
                {
                    public const string H264_AAC = "mp4.h264.aac";
                }

                public static class WebM
                {
                    public const string VP8_Vorbis = "webm.vp8.vorbis";
                }
            }

            public static class VCD
            {
                public const string PAL = "vcd.pal";
                public const string NTSC = "vcd.ntsc";
            }

            public static class iPad
            {
                public const string H264_576p = "ipad.mp4.h264.576p";
                public const string H264_720p = "ipad.mp4.h264.720p";
                public const string MPEG4_480p = "ipad.mp4.mpeg4.480p";
            }

            public static class iPhone
            {
                public const string H264_480p = "iphone.mp4.h264.480p";
                public const string MPEG4_480p = "iphone.mp4.mpeg4.480p";
            }

            public static class iPod
            {
                public const string H264_240p = "ipod.mp4.h264.240p";
                public const string MPEG4_240p = "ipod.mp4.mpeg4.240p";
            }
        }
    }

    public enum ScanType
    {
        Unknown = 0,
        Progressive = 1,
        TopFieldFirst = 2,
        BottomFieldFirst = 3,
    }

    [Obsolete("Please use SolteLin.AVBlocks.CodecError instead")]
    public enum StreamError
    {
        Open = 1,
        Read = 2,
        Write = 3,
        Seek = 4,
        EOS = 5
    }

    public enum StreamSubType
    {
        Unknown = 0,

        AacAdts = 1,
        AacAdif = 2,
        AacMp4 = 3,

        Avc1 = 4,
        MpegTsBdav = 5,

        MpegAudioLayer1 = 6,
        MpegAudioLayer2 = 7,
        MpegAudioLayer3 = 8,

        G726PackedRFC3551 = 9,
        G726PackedAAL2 = 10,

        Mpeg1System = 11,
        Mpeg2System = 12
    }

#if !AVBLOCKS_CLR4
    public enum StreamType
    {
        Unknown = 0,

        BEGIN_AUDIO = 0x1000,
        LPCM = 0x1001,
        ALawPCM = 0x1002,
        MuLawPCM = 0x1003,
        VideoDvdPCM = 0x1004,

        Ac3 = 0x1005,
        Dts = 0x1006,

        MpegAudio = 0x1007,
        Vorbis = 0x1008,
        Aac = 0x1009,

        AmrNarrowBand = 0x100a,
        AmrWideBand = 0x100b,

        G726ADPCM = 0x100c,

        Wma = 0x100d,
        Wma_Professional = 0x100e,
        Wma_Lossless = 0x100f,

        END_AUDIO = 0x1fff,

        BEGIN_VIDEO = 0x2000,

        UncompressedVideo = 0x2001,

        Mpeg1Video = 0x2002,
        Mpeg2Video = 0x2003,
        Mpeg4Video = 0x2004,

        H261 = 0x2005,
        H263 = 0x2006,

        H264 = 0x2007,
        Avc = 0x2007,

        Wmv = 0x2008,

        Mjpeg = 0x2009,

        Vc1 = 0x200a,

        Avs = 0x200b,

        Vp8 = 0x200c,
        Theora = 0x200d,

        END_VIDEO = 0x2fff,

        BEGIN_CONTAINER = 0x3000,

        Avi = 0x3001,

        Mp4 = 0x3002,

        Asf = 0x3003,

        MpegPS = 0x3004,
        MpegTS = 0x3005,
        MpegPES = 0x3006,

        Wave = 0x3007,

        Flv = 0x3008,

        Ogg = 0x3009,
        WebM = 0x300a,

        END_CONTAINER = 0x3fff,

        BEGIN_IMAGE = 0x4000,

        Bmp = 0x4001,
        Png = 0x4002,
        Jpeg = 0x4003,
        Tiff = 0x4004,
        Gif = 0x4005,

        END_IMAGE = 0x4fff,

        BEGIN_DATA = 0x5000,
        Teletext = 0x5001,

        MpegPsiPackets = 0x5002,
        MpegTsPackets = 0x5003,

        END_DATA = 0x5fff
    }

    public enum TranscoderError
    {
        NoChain = 1,
        UndefinedSocketType = 2,
        UnsupportedInterlacedConversion = 3,
        NoCodec = 4,
        UnsupportedVideoConversion = 5,
        BufferFull = 6,
        InputNeeded = 7,
    }

    public enum TranscoderStatus
    {
        Completed = 0
    }

    public enum Use
    {
        Off = 0,
        On = 1,
        Auto = 2
    }
#endif
}
