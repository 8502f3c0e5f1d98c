namespace SolteLin.DVDBuilder
{
    // Error codes produced by DVDBuilder.
    public enum DVDBuilderError
    {
        /// Succeeded
        Success = 0,

        /// Internal error
        InternalError = 1,

        /// Project is not set
        NoProject = 256,

        /// Project XML format is invalid
        InvalidProjectXml = 257,

        /// Project version is lost
        ProjectVersionMissing = 258,

        /// Project version is newer than the version supported by this instance of DVDBuilder
        UnsupportedProjectVersion = 259,

        /// Video manager is not set
        VideoManagerMissing = 260,

        /// Video manager content is empty
        VideoManagerFirstPlayMissing = 261,

        /// Button's command is empty or its startX and startY are out of picture
        InvalidButton = 262,

        /// Menu content is empty
        InvalidMenu = 263,

        /// Menu ID is missing
        MenuIdMissing = 264,

        /// Menu ID is duplicate
        DuplicateMenuId = 265,

        /// No titlesets are specified
        NoTitlesets = 266,

        /// No title is specified
        NoTitles = 267,

        /// No menu is specified
        NoMenus = 268,

        /// Title ID is missing
        TitleIdMissing = 269,

        /// Title ID is duplicate
        DuplicateTitleId = 270,

        /// No chapter is specified
        NoChapters = 271,

        /// No encoded stream is specified
        NoVob = 272,

        /// An encoded stream file specified is not found
        VobFileMissing = 273,

        /// Too many titles specified for titleset. Titleset can contain up to to 32 titles
        TooManyTitles = 274,

        /// First chapter time is not zero
        FirstChapterNotZeroTime = 275,

        /// The chapters are not sorted in ascending order of time
        ChaptersOutOfOrder = 276,

        /// Chapter start time is larger than last video packet time
        InvalidChapterTime = 277,

        /// Encoded stream aspect ratio of the projects does not match the one specified by video manager or titleset
        InvalidProjectVobAspectRatio = 278,

        /// Encoded stream resolution does not match the one specified by video manager or titleset
        InvalidProjectVobResolution = 279,

        /// Encoded stream frame rate does not match the one specified by video manager or titleset
        InvalidProjectVobFrameRate = 280,

        /// Menu VOB is too big
        MenuVobTooBig = 281,

        /// Elementary stream file specified in project is not found
        ElementaryStreamFileMissing = 282,

        /// Format of an audio elementary stream is not supported by DVD
        InvalidAudioEsFormat = 283,

        /// Elementary stream has wrong format
        InvalidElementaryStream = 284,

        /// To many buttons in a menu. Menu can contain up to 36 buttons
        TooManyButtons = 285,

        /// Some titles containt menu some not in one titleset
        InconsistentTitleContentSpecified = 286,

        /// Chapter file not found
        ChapterFileMissing = 287,

        /// Invalid video frame rate
        InvalidVideoFrameRate = 512,

        /// Invalid video format
        InvalidVideoFormat = 513,

        /// Invalid video aspect ratio
        InvalidVideoAspectRatio = 514,

        /// Invalid video resolution
        InvalidVideoResolution = 515,

        /// Inconsistent video streams video format, resolution or frame rate 
        InconsistentVideoStreams = 516,

        /// Invalid audio format
        InvalidAudioFormat = 768,

        /// Invalid audio sampling frequency
        InvalidAudioFrequency = 769,

        /// Subpicture encodinng error
        SubpictureEncodingError = 1024,

        /// Subpicture bitmap dimensions are incorrect
        InvalidBitmapDimensions = 1025,

        /// Subpicture encountered unexpected bitmap indexed color 
        UnexpectedBitmapColor = 1026,

        /// Subpicture bitmap is corrupted
        InvalidBitmap = 1027,

        /// Subpicture encountered unsupported bitmap compression
        UnsupportedBitmapCompression = 1028,

        /// Subpicture encountered unsupported bitmap color depth
        UnsupportedBitmapColorDepth = 1029,

        /// Internal multiplxer error
        MultiplexerError = 1280,

        /// Internal multiplxer error encountered wrong parameters
        MultiplexerParams = 1281,

        /// Multiplexer buffer underflow
        MultiplexerUnderrun = 1282,

        /// Internal data stream error
        DataStreamError = 7937,

        /// Internal DVD Navigation manager error
        InvalidNavigationCommand = 7938,

        /// User interrupted the process
        Interrupted = 7939
    }
}
