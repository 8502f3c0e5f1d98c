namespace SolteLin.DVDBuilder
{
    // Predefined indexes for subpicture image colors mask.
    public enum SubpictureEncoderImageMaskColor
    {
        /// Background color index of the subpicture image color mask
        Background = 0,

        /// Pattern (foreground) color index of the subpicture image color mask
        Pattern = 1,

        /// Emphasis1 (border) color index of the subpicture image color mask
        Emphasis1 = 2,

        /// Emphasis2 (border) color index of the subpicture image color mask
        Emphasis2 = 3
    }
}
