using System;
using System.Linq;

namespace SolteLin.Burner
{
    /// <summary>
    /// Specifies the block device open flags
    /// </summary>
    /// 
     [Flags]
    public enum BlockDeviceOpenFlags
    {
        /// <summary>
        /// Open the block device for read. Attempts to use methods that write to the device fail.
        /// </summary>
        Read = 0x01,

        /// <summary>
        /// Open the block device for write. Attempts to use methods that read from the device fail.
        /// </summary>
        Write = 0x02,

        /// <summary>
        /// Open the block device for formatting. Attempts to use methods that read or
        /// write to the device fail
        /// </summary>
        Format = 0x04
    }

    /// <summary>
    /// Specifies block sizes in bytes for the supported sector and media types.
    /// </summary>
    /// 
    public enum BlockSize
    {
        /// <summary>
        /// CD audio block.
        /// </summary>
        Cdda = 2352,
        /// <summary>
        /// CD-ROM block.
        /// </summary>
        CdRom = 2048,
        /// <summary>
        /// CD-ROM mode 0 block.
        /// </summary>
        CdRomMode0 = 2336,
        /// <summary>
        /// CD-ROM mode 2 formless block.
        /// </summary>
        CdRomMode2Formless = 2336,
        /// <summary>
        /// CD-ROM mode 2 form 1 block.
        /// </summary>
        CdRomMode2Form1 = 2336,
        /// <summary>
        /// CD-ROM mode 2 form 2 block.
        /// </summary>
        CdRomMode2Form2 = 2336,
        /// <summary>
        /// CD-ROM mode 2 mixed block.
        /// </summary>
        CdRomMode2Mixed = 2336,
        /// <summary>
        /// CD-ROM XA mode 2 form 1 block.
        /// </summary>
        CdRomMode2Form1Xa = 2048,
        /// <summary>
        /// CD-ROM XA mode 2 form 1 raw block.
        /// </summary>
        CdRomMode2Form1XaRaw = 2056,
        /// <summary>
        /// P-W subchannel size.
        /// </summary>
        PWChannelSize = 96,
        /// <summary>
        /// P-Q subchannel size.
        /// </summary>
        PQChannelSize = 16,
        /// <summary>
        /// Raw CD block.
        /// </summary>
        CdRaw = 2448,
        /// <summary>
        /// DVD block.
        /// </summary>
        Dvd = 2048,
        /// <summary>
        /// BD block.
        /// </summary>
        Bd = 2048,
    }

    /// <summary>
    /// Specifies CDText encoding
    /// </summary>
    /// 
    public enum CDTextCodePage
    {
        /// <summary>
        /// Use default system codepage.
        /// </summary>
        System = 0x0,
        /// <summary>
        /// Use ISO 8859-1 code page.
        /// </summary>
        ISO_8859_1 = 0x1
    }

    /// <summary>
    /// A struct that contain predefined CD Text Genre Codes
    /// </summary>
    public enum CDTextGenreCode
    {
        /// <summary>
        /// Intended to mean that the album Genre Code has not been used
        /// </summary>
        Unused = 0x0,
            /// <summary>
        /// Intended to mean that the original Genre Code cannot be determined or has not been defined
        /// </summary>
        Undefined = 0x1,
            /// <summary>
        /// Adult contemporary
        /// </summary>
        AdultContemp = 0x2,
            /// <summary>
        /// Alternative rock
        /// </summary>
        AltRock = 0x3,
            /// <summary>
        /// Childrens
        /// </summary>
        Childrens = 0x4,
            /// <summary>
        /// Classic
        /// </summary>
        Classic = 0x5,
            /// <summary>
        /// Christian contemporary
        /// </summary>
        ChristContemp = 0x6,
            /// <summary>
        /// Country
        /// </summary>
        Country = 0x7,
            /// <summary>
        /// Dance
        /// </summary>
        Dance = 0x8,
            /// <summary>
        /// Easy listening
        /// </summary>
        EasyListening = 0x9,
            /// <summary>
        /// Erotic
        /// </summary>
        Erotic = 0x0A,
            /// <summary>
        /// Folk
        /// </summary>
        Folk = 0x0B,
            /// <summary>
        /// Gospel
        /// </summary>
        Gospel = 0x0C,
            /// <summary>
        /// Hip Hop
        /// </summary>
        Hiphop = 0x0D,
            /// <summary>
        /// Jazz
        /// </summary>
        Jazz = 0x0E,
            /// <summary>
        /// Latin
        /// </summary>
        Latin = 0x0F,
            /// <summary>
        /// Musical
        /// </summary>
        Musical = 0x10,
            /// <summary>
        /// New age
        /// </summary>
        Newage = 0x11,
            /// <summary>
        /// Opera
        /// </summary>
        Opera = 0x12,
            /// <summary>
        /// Operetta
        /// </summary>
        Operetta = 0x13,
            /// <summary>
        /// Pop music
        /// </summary>
        Pop = 0x14,
            /// <summary>
        /// Rap
        /// </summary>
        Rap = 0x15,
            /// <summary>
        /// Reggae
        /// </summary>
        Reggae = 0x16,
            /// <summary>
        /// Rock music
        /// </summary>
        Rock = 0x17,
            /// <summary>
        /// Rhythm and blues
        /// </summary>
        RhythmAndBlues = 0x18,
            /// <summary>
        /// Sound effects
        /// </summary>
        SoundEffects = 0x19,
            /// <summary>
        /// Soundtrack
        /// </summary>
        Soundtrack = 0x1A,
            /// <summary>
        /// Spoken word
        /// </summary>
        SpokenWord = 0x1B,
            /// <summary>
        /// World music
        /// </summary>
        WorldMusic = 0x1C,
            /// <summary>
        /// Reserved for future use
        /// </summary>
        Reserved = 0x1D,
            /// <summary>
        /// RIAA code used to indicate free text genre
        /// </summary>
        Riaa = 0x8000,
    }

    /// <summary>
    /// A struct that contain language names which used in CDText.
    /// </summary>
    /// 
    public enum CDTextLanguage
    {
        /// <summary>
        /// Language unknown or not defined.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Albanian.
        /// </summary>
        Albanian = 1,
        /// <summary>
        /// Breton.
        /// </summary>
        Breton = 2,
        /// <summary>
        /// Catalan.
        /// </summary>
        Catalan = 3,
        /// <summary>
        /// Croatian.
        /// </summary>
        Croatian = 4,
        /// <summary>
        /// Welsh.
        /// </summary>
        Welsh = 5,
        /// <summary>
        /// Czech.
        /// </summary>
        Czech = 6,
        /// <summary>
        /// Danish.
        /// </summary>
        Danish = 7,
        /// <summary>
        /// German.
        /// </summary>
        German = 8,
        /// <summary>
        /// English.
        /// </summary>
        English = 9,
        /// <summary>
        /// Spanish.
        /// </summary>
        Spanish = 10,
        /// <summary>
        /// Esperanto.
        /// </summary>
        Esperanto = 11,
        /// <summary>
        /// Estonian.
        /// </summary>
        Estonian = 12,
        /// <summary>
        /// Basque.
        /// </summary>
        Basque = 13,
        /// <summary>
        /// Faroese.
        /// </summary>
        Faroese = 14,
        /// <summary>
        /// French.
        /// </summary>
        French = 15,
        /// <summary>
        /// Frisian.
        /// </summary>
        Frisian = 16,
        /// <summary>
        /// Irish.
        /// </summary>
        Irish = 17,
        /// <summary>
        /// Gaelic.
        /// </summary>
        Gaelic = 18,
        /// <summary>
        /// Galician.
        /// </summary>
        Galician = 19,
        /// <summary>
        /// Icelandic.
        /// </summary>
        Icelandic = 20,
        /// <summary>
        /// Italian.
        /// </summary>
        Italian = 21,
        /// <summary>
        /// Lappish.
        /// </summary>
        Lappish = 22,
        /// <summary>
        /// Latin.
        /// </summary>
        Latin = 23,
        /// <summary>
        /// Latvian.
        /// </summary>
        Latvian = 24,
        /// <summary>
        /// Luxembourgian.
        /// </summary>
        Luxembourgian = 25,
        /// <summary>
        /// Lithuanian.
        /// </summary>
        Lithuanian = 26,
        /// <summary>
        /// Hungarian.
        /// </summary>
        Hungarian = 27,
        /// <summary>
        /// Maltese.
        /// </summary>
        Maltese = 28,
        /// <summary>
        /// Dutch.
        /// </summary>
        Dutch = 29,
        /// <summary>
        /// Norwegian.
        /// </summary>
        Norwegian = 30,
        /// <summary>
        /// Occitan.
        /// </summary>
        Occitan = 31,
        /// <summary>
        /// Polish.
        /// </summary>
        Polish = 32,
        /// <summary>
        /// Portuguese.
        /// </summary>
        Portuguese = 33,
        /// <summary>
        /// Romanian.
        /// </summary>
        Romanian = 34,
        /// <summary>
        /// Romansh.
        /// </summary>
        Romansh = 35,
        /// <summary>
        /// Serbian.
        /// </summary>
        Serbian = 36,
        /// <summary>
        /// Slovak.
        /// </summary>
        Slovak = 37,
        /// <summary>
        /// Slovenian.
        /// </summary>
        Slovenian = 38,
        /// <summary>
        /// Finish.
        /// </summary>
        Finish = 39,
        /// <summary>
        /// Swedish.
        /// </summary>
        Swedish = 40,
        /// <summary>
        /// Turkish.
        /// </summary>
        Turkish = 41,
        /// <summary>
        /// Flemish.
        /// </summary>
        Flemish = 42,
        /// <summary>
        /// Walloon.
        /// </summary>
        Walloon = 43,
        /// <summary>
        /// Zulu.
        /// </summary>
        Zulu = 69,
        /// <summary>
        /// Vietnamese.
        /// </summary>
        Vietnamese = 70,
        /// <summary>
        /// Uzbek.
        /// </summary>
        Uzbek = 71,
        /// <summary>
        /// Urdu.
        /// </summary>
        Urdu = 72,
        /// <summary>
        /// Ukranian.
        /// </summary>
        Ukranian = 73,
        /// <summary>
        /// Thai.
        /// </summary>
        Thai = 74,
        /// <summary>
        /// Telugu.
        /// </summary>
        Telugu = 75,
        /// <summary>
        /// Tatar.
        /// </summary>
        Tatar = 76,
        /// <summary>
        /// Tamil.
        /// </summary>
        Tamil = 77,
        /// <summary>
        /// Tadzhik.
        /// </summary>
        Tadzhik = 78,
        /// <summary>
        /// Swahili.
        /// </summary>
        Swahili = 79,
        /// <summary>
        /// Sranan Tongo.
        /// </summary>
        SrananTongo = 80,
        /// <summary>
        /// Somali.
        /// </summary>
        Somali = 81,
        /// <summary>
        /// Sinhalese.
        /// </summary>
        Sinhalese = 82,
        /// <summary>
        /// Shona.
        /// </summary>
        Shona = 83,
        /// <summary>
        /// Serbo-Croatian.
        /// </summary>
        SerboCroatian = 84,
        /// <summary>
        /// Ruthenian.
        /// </summary>
        Ruthenian = 85,
        /// <summary>
        /// Russian.
        /// </summary>
        Russian = 86,
        /// <summary>
        /// Quechua.
        /// </summary>
        Quechua = 87,
        /// <summary>
        /// Pushtu.
        /// </summary>
        Pushtu = 88,
        /// <summary>
        /// Punjabi.
        /// </summary>
        Punjabi = 89,
        /// <summary>
        /// Persian.
        /// </summary>
        Persian = 90,
        /// <summary>
        /// Papamiento.
        /// </summary>
        Papamiento = 91,
        /// <summary>
        /// Oriya.
        /// </summary>
        Oriya = 92,
        /// <summary>
        /// Nepali.
        /// </summary>
        Nepali = 93,
        /// <summary>
        /// Ndebele.
        /// </summary>
        Ndebele = 94,
        /// <summary>
        /// Marathi.
        /// </summary>
        Marathi = 95,
        /// <summary>
        /// Moldavian.
        /// </summary>
        Moldavian = 96,
        /// <summary>
        /// Malaysian.
        /// </summary>
        Malaysian = 97,
        /// <summary>
        /// Malagasay.
        /// </summary>
        Malagasay = 98,
        /// <summary>
        /// Macedonian.
        /// </summary>
        Macedonian = 99,
        /// <summary>
        /// Laotian.
        /// </summary>
        Laotian = 100,
        /// <summary>
        /// Korean.
        /// </summary>
        Korean = 101,
        /// <summary>
        /// Khmer.
        /// </summary>
        Khmer = 102,
        /// <summary>
        /// Kazakh.
        /// </summary>
        Kazakh = 103,
        /// <summary>
        /// Kannada.
        /// </summary>
        Kannada = 104,
        /// <summary>
        /// Japanese.
        /// </summary>
        Japanese = 105,
        /// <summary>
        /// Indonesian.
        /// </summary>
        Indonesian = 106,
        /// <summary>
        /// Hindi.
        /// </summary>
        Hindi = 107,
        /// <summary>
        /// Hebrew.
        /// </summary>
        Hebrew = 108,
        /// <summary>
        /// Hausa.
        /// </summary>
        Hausa = 109,
        /// <summary>
        /// Gurani.
        /// </summary>
        Gurani = 110,
        /// <summary>
        /// Gujarati.
        /// </summary>
        Gujarati = 111,
        /// <summary>
        /// Greek.
        /// </summary>
        Greek = 112,
        /// <summary>
        /// Georgian.
        /// </summary>
        Georgian = 113,
        /// <summary>
        /// Fulani.
        /// </summary>
        Fulani = 114,
        /// <summary>
        /// Dari.
        /// </summary>
        Dari = 115,
        /// <summary>
        /// Churash.
        /// </summary>
        Churash = 116,
        /// <summary>
        /// Chinese.
        /// </summary>
        Chinese = 117,
        /// <summary>
        /// Burmese.
        /// </summary>
        Burmese = 118,
        /// <summary>
        /// Bulgarian.
        /// </summary>
        Bulgarian = 119,
        /// <summary>
        /// Bengali.
        /// </summary>
        Bengali = 120,
        /// <summary>
        /// Belorussian.
        /// </summary>
        Belorussian = 121,
        /// <summary>
        /// Bambora.
        /// </summary>
        Bambora = 122,
        /// <summary>
        /// Azerbaijani.
        /// </summary>
        Azerbaijani = 123,
        /// <summary>
        /// Assamese.
        /// </summary>
        Assamese = 124,
        /// <summary>
        /// Armenian.
        /// </summary>
        Armenian = 125,
        /// <summary>
        /// Arabic.
        /// </summary>
        Arabic = 126,
        /// <summary>
        /// Amharic.
        /// </summary>
        Amharic = 127
    }

    /// <summary>
    /// Specifies block types for CD Text packets
    /// </summary>
    public enum CDTextType
    {

        /// <summary>
        /// Disc or track title.
        /// </summary>
        Title = 128,
        /// <summary>
        /// Name(s) of the performer(s).
        /// </summary>
        Performer = 129,
        /// <summary>
        /// Name(s) of the songwriter(s).
        /// </summary>
        Songwriter = 130,
        /// <summary>
        /// Name(s) of the composer(s).
        /// </summary>
        Composer = 131,
        /// <summary>
        /// Name(s) of the arranger(s).
        /// </summary>
        Arranger = 132,
        /// <summary>
        /// Message(s) from the content provider or artist.
        /// </summary>
        Message = 133,
        /// <summary>
        /// Identifies the CD and the copyright holders (in the first track packet).
        /// </summary>
        DiskId = 134,
        /// <summary>
        /// Genre identifier.
        /// </summary>
        Genre = 135,
        /// <summary>
        /// UPC/EAN code for the album (in first track packet)
        /// and ISRC code for each respective track.
        /// </summary>
        UpcIsrc = 142,
        /// <summary>
        /// Size information of the character position table
        /// </summary>
        GenreText = 144
    }

    /// <summary>
    /// Represents the DataDisc class error codes.
    /// </summary>
    public enum DataDiscError
    {
        /// <summary>
        /// Start of the class specific error codes.
        /// </summary>
        Start = 0x03000000,

        /// <summary>
        /// End of the class specific error codes.
        /// </summary>
        End = 0x03FFFFFF,

        /// <summary>
        /// Success.
        /// </summary>
        Success = 0x00000000,

        /// <summary>
        /// System error while executing requested operation. 
        /// Additional info may be provided by the operating system.
        /// This constant can be returned only by DataDisc.LastError.
        /// Replaced by ErrorFacility.
        /// </summary>
        [Obsolete("This constant can be returned only by DataDisc.LastError. Replaced by ErrorFacility")]
        SystemError = 0x00000001,

        /// <summary>
        /// Library internal error.
        /// </summary>
        InternalError = 0x00000002,

        /// <summary>
        /// One or more parameters passed by the calling application may be outside of valid
        /// value range, 0 or NULL, or otherwise invalid for the called method or property.
        /// </summary>
        InvalidParameters = 0x03000001,

        /// <summary>
        /// Device error. Additional information may be provided by the device and accessible 
        /// with Device::lastSenseData() function.
        /// This constant can be returned only by DataDisc.LastError.
        /// Replaced by DataDisc.Error and ErrorFacility
        /// </summary>
        [Obsolete("This constant can be returned only by DataDisc.LastError. Replaced by DataDisc.Error and ErrorFacility")]
        DeviceError = 0x03000002,

        /// <summary>
        /// Attempted to use the instance before the library has been set up
        /// using <see mref="SolteLin.Burner.Primo.setup(string)"/>.
        /// </summary>
        DeviceNotSet = 0x03000003,

        /// <summary>
        /// A file with subjected to burn with a filename that belongs to a known disc image file type
        /// contains incorrect or incompatible data.
        /// </summary>
        BadImageFile = 0x03000006,

        /// <summary>
        /// Device buffer underrun has occurred while the device was busy writing burning a disc.
        /// </summary>
        BufferUnderrun = 0x03000007,

        /// <summary>
        /// The method was called when a required image file layout was not set.
        /// </summary>
        LayoutNotSet = 0x03000008,

        /// <summary>
        /// The method was interrupted. This can happen by means of a callback or by
        /// break-on-signal handlers.
        /// </summary>
        Interrupted = 0x03000009,

        /// <summary>
        /// The ISO 9660 file system cannot be used for the image.
        /// </summary>
        Iso9660NotSupported = 0x0300000B,

        /// <summary>
        /// The joliet file system cannot be used for the image.
        /// </summary>
        JolietNotSupported = 0x0300000C,

        /// <summary>
        /// The level 1 the ISO 9660 file system cannot be used for the image.
        /// </summary>
        Iso9660Level1NotSupported = 0x0300000D,

        /// <summary>
        /// Checksum error.
        /// </summary>
        Checksum = 0x03000010,

        /// <summary>
        /// Checksum error.
        /// </summary>
        [Obsolete("Replaced by ImageType.Checksum")]
        CheckSum = 0x03000010,

        /// <summary>
        /// The volume is not a primo::disc::Filesystem structure.
        /// </summary>
        InvalidStructure = 0x03000011,

        /// <summary>
        /// Invalid primo::data::DataSource instance returned by primo::data::DataFile.
        /// </summary>
        InvalidDataSource = 0x03000012,

        /// <summary>
        /// Failed to open a primo::data::DataSource object for reading.
        /// </summary>
        DataStreamOpen = 0x03000013,

        /// <summary>
        /// The burning image mode of the device does not match the image type for Create.
        /// </summary>
        IncompatibleMedia = 0x03000017,

        /// <summary>
        /// A read operation on primo::data::DataSource has failed. Call LastSystemError for
        /// additional error information
        /// </summary>
        DataStreamRead = 0x03000018,

        /// <summary>
        /// An internal error has occurred, and the image file layout could not be loaded.
        /// </summary>
        CannotLoadImageLayout = 0x03000019,


        /// <summary>
        /// ISO 9660 file system image exceeds allowed maximum.
        /// </summary>
        FileTooBig = 0x0300001A,


        /// <summary>
        /// The device does not contain a disc or drive's door is open.
        /// </summary>
        MediumNotPresent = 0x0300001B,

        /// <summary>
        /// Method doesn't support specified image type.
        /// </summary>
        InvalidImageType = 0x0300001C,

        /// <summary>
        /// An error writing the image file to device has occured.
        /// </summary>
        IO = 0x0300001D,
        
        /// <summary>
        /// Invalid write method specified while trying to write data.
        /// </summary>
        InvalidWriteMethod = 0x0300001E,

        /// <summary>
        /// UDF file system got disabled.
        /// </summary>
        UdfNotSupported = 0x03000020,

        /// <summary>
        /// A file name with 0 length is not allowed.
        /// </summary>
        EmptyFilename = 0x03000021,

        /// <summary>
        /// An attempt to add file with duplicate name to folder.
        /// </summary>
        DuplicateFilename = 0x03000022,

        /// <summary>
        /// Not enough space to write requested data.
        /// </summary>
        OutOfSpace = 0x03000023
    }

    /// <summary>
    /// Specifies CDT status for <see cref="DataDisc.Status"/>
    /// </summary>
    public enum DataDiscStatus
    {
        /// <summary>
        /// Building the file system.
        /// </summary>
        BuildingFileSystem = 0x0,

        /// <summary>
        /// Writing the file system.
        /// </summary>
        WritingFileSystem = 0x1,

        /// <summary>
        /// Writing the image file.
        /// </summary>
        WritingImage = 0x2,

        /// <summary>
        /// Filesystem caching files from disc
        /// </summary>
        CachingSmallFiles = 0x3,

        /// <summary>
        /// Filesystem caching files obtained from network
        /// </summary>
        CachingNetworkFiles = 0x4,

        /// <summary>
        /// Filesystem caching files from CDROM device
        /// </summary>
        CachingCDRomFiles = 0x5,

        /// <summary>
        /// Disc initialization
        /// </summary>
        Initializing = 0x06,

        /// <summary>
        /// Burning has begun.
        /// </summary>
        Writing = 0x07,

        /// <summary>
        /// Closing the tracks and session on the disc.
        /// </summary>
        WritingLeadOut = 0x08,

        /// <summary>
        /// Loading image file layout for further reuse.
        /// </summary>
        LoadingImageLayout = 0x09,
    }

    /// <summary>
    /// Overwrite modes for DataFile objects.
    /// </summary>
    public enum DataOverwriteFlags
    {
        /// <summary>
        /// Default behavior - no overwriting.
        /// </summary>
        None = 0,
        /// <summary>
        /// If a file with the same name and type exist, overwrite it.
        /// </summary>
        Overwrite = 1,
    }

    /// <summary>
    /// Represents the type of a data source.
    /// </summary>
    /// 
    public enum DataSourceType
    {
        /// <summary>
        /// A regular file or block device.
        /// </summary>
        File,
        /// <summary>
        /// An input or output stream.
        /// </summary>
        Stream,
        /// <summary>
        /// A disc.
        /// </summary>
        Disc,
        /// <summary>
        /// A filler padded with zeroes.
        /// </summary>
        ZeroPad,
        /// <summary>
        /// A disc image (disc layout data).
        /// </summary>
        DiscImage
    }

    /// <summary>
    /// Specifies an attribute that describes how the primo::driver::DataDisc should use 
    /// the primo::driver::BlockDevice to write data to the media.
    /// The data attribute is passed when inserting a primo::data::DataFile in the  
    /// <see cref="ImageFile"/> tree (as third parameter to 
    /// <see mref="DataFile.InsertFile"/>).
    /// </summary>
    [Obsolete("Replaced by DataWriteStrategy")]
    public enum DataWriteAttributes
    {
        /// <summary>
        /// The file will be burned in contiguous piece.
        /// </summary>
        None,
        /// <summary>
        /// Reserves internal memory that can grow to hold the file system meta-tables.
        /// If you know how big the disc image is going to be, it's a good thing to give
        /// files being burned this attribute in order to avoid file system preallocation errors.
        /// </summary>
        ReserveFileTableTrack = 0x1,

        /// <summary>
        /// When <see cref="ReserveFileTableTrack"/> has been specified in a data write attributes 
        /// combination on a <see cref="ImageFile"/>, cause the meta tables of the filesystem
        /// to be written in the track on a file-by-file basis.
        /// </summary>
        WriteFileTableTrack = 0x2
    }

    /// <summary>
    /// Specifies an attribute that describes how the primo::driver::DataDisc should use 
    /// the primo::driver::BlockDevice to write data to the media.
    /// The data attribute is passed when inserting a primo::data::DataFile in the  
    /// <see cref="ImageFile"/> tree (as third parameter to 
    /// <see mref="DataFile.InsertFile"/>).
    /// </summary>
    /// 
    public enum DataWriteStrategy
    {
        /// <summary>
        /// The data in the file will be burned in contiguous piece.
        /// </summary>
        None,
        /// <summary>
        /// Specifies that, when a file is inserted at the root of the file system
        /// added to the disc, the file system writes its internal tables (such as
        /// directory records) at that position on the disc. Also causes a reservation 
        /// for data written at that track. Required when the file system is larger
        /// than the default size, 600 megabytes.
        /// The directory structure is reserved when a file added to the root with the
        /// <see cref="DataWriteStrategy.ReserveFileTableTrack"/> attribute.
        /// </summary>
        ReserveFileTableTrack = 0x1,

        /// <summary>
        /// Specifies that, when a file is inserted at the root of the file system
        /// added to the disc, if attributes include
        /// <see cref="DataWriteStrategy.ReserveFileTableTrack"/>,
        /// the file system writes all its internal tables (directory records) at that 
        /// position on the disc.
        /// </summary>
        WriteFileTableTrack = 0x2,
    }
    #region Enumerations

    /// <summary>
    /// Specifies recommended default write buffer sizes for optical disc devices.
    /// </summary>
    /// 
    public enum DefaultBufferSize
    {
        /// <summary>
        /// Default buffer size, optimized for CD devices, in megabytes.
        /// </summary>
        Cd = 26,
        /// <summary>
        /// Default buffer size, optimized for DVD devices, in megabytes.
        /// </summary>
        Dvd = 32,
        /// <summary>
        /// Default buffer size, optimized for BD devices, in megabytes.
        /// </summary>
        Bd = 32,

    }

    /// <summary>
    /// Specifies DevID error codes.
    /// </summary>
    /// 
    public enum DeviceEnumError
    {
        /// <summary>
        /// Start of class-specific Error Codes.
        /// </summary>
        Start = 0x02000000,

        /// <summary>
        /// End of class-specific Error Codes.
        /// </summary>
        End = 0x02FFFFFF,

        /// <summary>
        /// Completed successfully.
        /// </summary>
        Success = 0x00000000,

        /// <summary>
        /// Device is already in use
        /// </summary>
        SharingViolation = 0x02000001,

        /// <summary>
        /// Device index is invalid
        /// </summary>
        InvalidIndex = 0x02000002
    }
    #endregion
}
