namespace SolteLin.DVDBuilder
{
    // Error codes produced by SubpictureEncoder.
    public enum SubpictureEncoderError
    {
        /// Success
        Success = 0,

        /// Internal error
        InternalError = 1,

        /// Parsing error
        SyntaxError = 1537,

        /// Unsupported feature
        UnsupportedFeature = 1538,

        /// Cannot read input file
        ReadImageError = 1539,

        /// Image dimensions does not match specified 
        InvalidBitmapDimensions = 1540,

        /// Unexpected color index in input image
        UnexpectedBitmapColor = 1541,

        /// Subpicture encoding error
        SubpictureEncodingError = 1542
    }
}
