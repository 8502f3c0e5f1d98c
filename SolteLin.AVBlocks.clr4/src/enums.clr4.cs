/*
 * Declares integer-backed enumerations: stream type codes grouped into numeric category ranges
 * (audio, video, container, image, data), transcoder error codes, a completion status and an
 * off/on/auto setting. The BEGIN_ and END_ markers bound each category, so a code's category can
 * be tested by comparing it against them.
 */
namespace SolteLin.AVBlocks
{
    public enum StreamType
    {
        Unknown = 0,
        /// <summary>
        /// Each category takes a 0x1000-wide block, and the BEGIN_/END_ members are bounds rather
        /// than formats. For example, Aac (0x1009) lies between BEGIN_AUDIO (0x1000) and END_AUDIO
        /// (0x1FFF).
        /// </summary>
        BEGIN_AUDIO = 0x1000, // 4096
        LPCM = 0x1001, // 4097
        ALawPCM = 0x1002, // 4098
        MuLawPCM = 0x1003, // 4099
        VideoDvdPCM = 0x1004, // 4100
        Ac3 = 0x1005, // 4101
        Dts = 0x1006, // 4102
        MpegAudio = 0x1007, // 4103
        Vorbis = 0x1008, // 4104
        Aac = 0x1009, // 4105
        AmrNarrowBand = 0x100A, // 4106
        AmrWideBand = 0x100B, // 4107
        G726ADPCM = 0x100C, // 4108
        Wma = 0x100D, // 4109
        Wma_Professional = 0x100E, // 4110
        Wma_Lossless = 0x100F, // 4111
        END_AUDIO = 0x1FFF, // 8191
        BEGIN_VIDEO = 0x2000, // 8192
        UncompressedVideo = 0x2001, // 8193
        Mpeg1Video = 0x2002, // 8194
        Mpeg2Video = 0x2003, // 8195
        Mpeg4Video = 0x2004, // 8196
        H261 = 0x2005, // 8197
        H263 = 0x2006, // 8198
        H264 = 0x2007, // 8199
        /// <summary>
        /// Avc has the same value as H264 (0x2007), so the two names are one value, and ToString
        /// may return either name.
        /// </summary>
        Avc = 0x2007, // 8199
        Wmv = 0x2008, // 8200
        Mjpeg = 0x2009, // 8201
        Vc1 = 0x200A, // 8202
        Avs = 0x200B, // 8203
        Vp8 = 0x200C, // 8204
        Theora = 0x200D, // 8205
        H265 = 0x200E, // 8206
        /// <summary>
        /// Hevc has the same value as H265 (0x200E) and is indistinguishable from it at run time.
        /// </summary>
        Hevc = 0x200E, // 8206
        END_VIDEO = 0x2FFF, // 12287
        BEGIN_CONTAINER = 0x3000, // 12288
        Avi = 0x3001, // 12289
        Mp4 = 0x3002, // 12290
        Asf = 0x3003, // 12291
        MpegPS = 0x3004, // 12292
        MpegTS = 0x3005, // 12293
        MpegPES = 0x3006, // 12294
        Wave = 0x3007, // 12295
        Flv = 0x3008, // 12296
        Ogg = 0x3009, // 12297
        WebM = 0x300A, // 12298
        END_CONTAINER = 0x3FFF, // 16383
        BEGIN_IMAGE = 0x4000, // 16384
        Bmp = 0x4001, // 16385
        Png = 0x4002, // 16386
        Jpeg = 0x4003, // 16387
        Tiff = 0x4004, // 16388
        Gif = 0x4005, // 16389
        END_IMAGE = 0x4FFF, // 20479
        BEGIN_DATA = 0x5000, // 20480
        Teletext = 0x5001, // 20481
        MpegPsiPackets = 0x5002, // 20482
        MpegTsPackets = 0x5003, // 20483
        END_DATA = 0x5FFF, // 24575
    }

    public enum TranscoderError
    {
        /// <summary>
        /// Codes start at 1, so default(TranscoderError), which is 0, matches no named member.
        /// </summary>
        NoChain = 1,
        UndefinedSocketType = 2,
        UnsupportedInterlacedConversion = 3,
        NoCodec = 4,
        UnsupportedVideoConversion = 5,
        InputFull = 6,
        /// <summary>
        /// BufferFull has the same value as InputFull (6), so a check against either name matches
        /// the same error.
        /// </summary>
        [System.Obsolete("Please use SolteLin.AVBlocks.TranscoderError.InputFull")]
        BufferFull = 6,
        InputNeeded = 7,
    }

    public enum TranscoderStatus
    {
        /// <summary>
        /// Completed is 0, which is also the default value of TranscoderStatus.
        /// </summary>
        Completed = 0,
    }

    public enum Use
    {
        Off = 0,
        On = 1,
        Auto = 2,
    }
}
