namespace SolteLin.AVBlocks
{
	/// <summary>
	/// Lists MIME type strings for supported image formats.
	/// </summary>
    public static class MimeType
    {
		/// <summary>
		/// Gets a string specifying the GIF MIME type.
		/// </summary>
        public static string Gif = "image/gif";
		/// <summary>
		/// Gets a string specifying the JPEG MIME type.
		/// </summary>
        public static string Jpeg = "image/jpeg";
		/// <summary>
		/// Gets a string specifying the  PNG MIME type.
		/// </summary>
        public static string Png = "image/png";
		/// <summary>
		/// Gets a string specifying the TIFF MIME type.
		/// </summary>
        public static string Tiff = "image/tiff";
    }
}
