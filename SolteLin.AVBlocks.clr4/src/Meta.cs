namespace SolteLin.AVBlocks
{
	/// <summary>
	/// Helper class containing the names of the standard AVBlocks metadata attributes.
	/// </summary>
    public static class Meta
    {
		/// <summary>
		///  Comment to the audio track. A lot of players do not like this tag being set.
		/// </summary>
        public static string Comment = "Comment";

		/// <summary>
		/// A list of persons and their involvement with the music. 
		///  The people and involvement should alternate in the list. 
		/// </summary>
        public static string InvolvedPeople = "InvolvedPeople";

		/// <summary>
		/// The amount of times this song has actually been played. 
		/// Only one field with such setting may exist.
		/// (The frame has the same purpose as the PLAYCNT frame.)
		/// </summary>
        public static string PlayCounter = "PlayCounter";

		/// <summary>
		///  Popularimeter information URL/Email. Format is from 0 to 255.
		/// </summary>
        public static string Popularimeter = "Popularimeter";

		/// <summary>
		/// Name of the Album.
		/// </summary>
        public static string Album = "Album";

		/// <summary>
		/// Name of the Composer.
		/// </summary>
        public static string Composer = "Composer";

		/// <summary>
		/// Defines the music genre (style) of the song.<para/>
		/// Genre string is free format, but id3v2.3 standard 
		/// allows you to use a number that is listed in the v.2.3 standard as a genre number.
		/// This nummer must be prefixed with paranthesis, so for example 20 == Alternative 
		/// would be encoded as "(20)". 126 == "Synthpop" would be "(126)".<para/>
		/// Usefull numbers that may be welcome are following:<para/>
		/// id=0  indicates "Blues"<para/>
		/// id=1  indicates "Classic Rock"<para/>
		/// id=2  indicates "95 Country"<para/>
		/// id=3  indicates "Dance"<para/>
		/// id=4  indicates "Disco"<para/>
		/// id=5  indicates "Funk"<para/>
		/// id=6  indicates "Grunge"<para/>
		/// id=7  indicates "Hip-Hop"<para/>
		/// id=8  indicates "Jazz"<para/>
		/// id=9  indicates "Metal"<para/>
		/// id=10 indicates "New Age"<para/>
		/// id=11 indicates "Oldies"<para/>
		/// id=12 indicates "Other"<para/>
		/// id=13 indicates "Pop"<para/>
		/// id=14 indicates "R&amp;B"<para/>
		/// id=15 indicates "Rap"<para/>
		/// id=16 indicates "Reggae"<para/>
		/// id=17 indicates "Rock"<para/>
		/// id=18 indicates "Techno"<para/>
		/// id=19 indicates "Industrial"<para/>
		/// id=20 indicates "Alternative"<para/>
		/// id=21 indicates "Ska"<para/>
		/// id=22 indicates "Death Metal"<para/>
		/// id=23 indicates "Pranks"<para/>
		/// id=24 indicates "Soundtrack"<para/>
		/// id=25 indicates "Euro-Techno"<para/>
		/// id=26 indicates "Ambient"<para/>
		/// id=27 indicates "Trip-Hop"<para/>
		/// id=28 indicates "Vocal"<para/>
		/// id=29 indicates "Jazz+Funk"<para/>
		/// id=30 indicates "Fusion"<para/>
		/// id=31 indicates "Trance"<para/>
		/// id=32 indicates "Classical"<para/>
		/// id=33 indicates "Instrumental"<para/>
		/// id=34 indicates "Acid"<para/>
		/// id=35 indicates "House"<para/>
		/// id=36 indicates "Game"<para/>
		/// id=37 indicates "Sound Clip"<para/>
		/// id=38 indicates "Gospel"<para/>
		/// id=39 indicates "Noise"<para/>
		/// id=40 indicates "AlternRock"<para/>
		/// id=41 indicates "Bass"<para/>
		/// id=42 indicates "Soul"<para/>
		/// id=43 indicates "Punk"<para/>
		/// id=44 indicates "Space"<para/>
		/// id=45 indicates "Meditative"<para/>
		/// id=46 indicates "Instrumental Pop"<para/>
		/// id=47 indicates "Instrumental Rock"<para/>
		/// id=48 indicates "Ethnic"<para/>
		/// id=49 indicates "Gothic"<para/>
		/// id=50 indicates "Darkwave"<para/>
		/// id=51 indicates "Techno-Industrial"<para/>
		/// id=52 indicates "Electronic"<para/>
		/// id=53 indicates "Pop-Folk"<para/>
		/// id=54 indicates "Eurodance"<para/>
		/// id=55 indicates "Dream"<para/>
		/// id=56 indicates "Southern Rock"<para/>
		/// id=57 indicates "Comedy"<para/>
		/// id=58 indicates "Cult"<para/>
		/// id=59 indicates "Gangsta"<para/>
		/// id=60 indicates "Top 40"<para/>
		/// id=61 indicates "Christian Rap"<para/>
		/// id=62 indicates "Pop/Funk"<para/>
		/// id=63 indicates "Jungle"<para/>
		/// id=64 indicates "Native American"<para/>
		/// id=65 indicates "Cabaret"<para/>
		/// id=66 indicates "New Wave"<para/>
		/// id=67 indicates "Psychadelic"<para/>
		/// id=68 indicates "Rave"<para/>
		/// id=69 indicates "Showtunes"<para/>
		/// id=70 indicates "Trailer"<para/>
		/// id=71 indicates "Lo-Fi"<para/>
		/// id=72 indicates "Tribal"<para/>
		/// id=73 indicates "Acid Punk"<para/>
		/// id=74 indicates "Acid Jazz"<para/>
		/// id=75 indicates "Polka"<para/>
		/// id=76 indicates "Retro"<para/>
		/// id=77 indicates "Musical"<para/>
		/// id=78 indicates "Rock &amp; Roll"<para/>
		/// id=79 indicates "Hard Rock"<para/>
		/// id=80 indicates "Folk"<para/>
		/// id=81 indicates "Folk-Rock"<para/>
		/// id=82 indicates "National Folk"<para/>
		/// id=83 indicates "Swing"<para/>
		/// id=84 indicates "Fast Fusion"<para/>
		/// id=85 indicates "Bebob"<para/>
		/// id=86 indicates "Latin"<para/>
		/// id=87 indicates "Revival"<para/>
		/// id=88 indicates "Celtic"<para/>
		/// id=89 indicates "Bluegrass"<para/>
		/// id=90 indicates "Avantgarde"<para/>
		/// id=91 indicates "Gothic Rock"<para/>
		/// id=92 indicates "Progressive Rock"<para/>
		/// id=93 indicates "Psychedelic Rock"<para/>
		/// id=94 indicates "Symphonic Rock"<para/>
		/// id=95 indicates "Slow Rock"<para/>
		/// id=96 indicates "Big Band"<para/>
		/// id=97 indicates "Chorus"<para/>
		/// id=98 indicates "Easy Listening"<para/>
		/// id=99 indicates "Acoustic"<para/>
		/// id=100 indicates "Humour"<para/>
		/// id=101 indicates "Speech"<para/>
		/// id=102 indicates "Chanson"<para/>
		/// id=103 indicates "Opera"<para/>
		/// id=104 indicates "Chamber Music"<para/>
		/// id=105 indicates "Sonata"<para/>
		/// id=106 indicates "Symphony"<para/>
		/// id=107 indicates "Booty Brass"<para/>
		/// id=108 indicates "Primus"<para/>
		/// id=109 indicates "Porn Groove"<para/>
		/// id=110 indicates "Satire"<para/>
		/// id=111 indicates "Slow Jam"<para/>
		/// id=112 indicates "Club"<para/>
		/// id=113 indicates "Tango"<para/>
		/// id=114 indicates "Samba"<para/>
		/// id=115 indicates "Folklore"<para/>
		/// id=116 indicates "Ballad"<para/>
		/// id=117 indicates "Power Ballad"<para/>
		/// id=118 indicates "Rhytmic Soul"<para/>
		/// id=119 indicates "Freestyle"<para/>
		/// id=120 indicates "Duet"<para/>
		/// id=121 indicates "Punk Rock"<para/>
		/// id=122 indicates "Drum Solo"<para/>
		/// id=123 indicates "A Cappella"<para/>
		/// id=124 indicates "Euro-House"<para/>
		/// id=125 indicates "Dance Hall"
		/// </summary>
        public static string Genre = "Genre";

		/// <summary>
		/// Defines copyright on the original media.
		/// </summary>
        public static string Copyright = "Copyright";

		/// <summary>
		/// Date when the original media was created. ID3 format is YYYY-MM-DD.
		/// </summary>
        public static string Date = "Date";

		/// <summary>
		/// Name of the person or organisation that encoded the file.
		/// It also refers to the hard- and/or software used.
		/// This tag may contain a URL to the mentioned person or organisation.
		/// </summary>
        public static string EncodedBy = "EncodedBy";

		/// <summary>
		/// Name of the person who wrote the lyrics.
		/// </summary>
        public static string Lyricist = "Lyricist";

		/// <summary>
		/// Defines the type of file it is - one of MPG, MPEG, MP2, MP3, SND, WAV, AIFF, AIF, OGG, VQF, WMA, REAL, SMP3, ENH3, MP4, VBR.
		/// </summary>
        public static string FileType = "FileType";

		/// <summary>
		/// Duration of the media in milliseconds. Null-terminated ASCII string.
		/// </summary>
        public static string Time = "Time";

		/// <summary>
		/// Marks which part of a set is this media in - i.e. TrackOf the T1/2 type. Usually used to divide things like CD box sets into discs.
		/// </summary>
        public static string ContentGroup = "ContentGroup";

		/// <summary>
		/// Title of the media - may be the value of Title tag in ID3 or Vorbis comment specifications.
		/// </summary>
        public static string Title = "Title";

		/// <summary>
		/// Refinement of the Title.
		/// </summary>
        public static string Subtitle = "Subtitle";

		/// <summary>
		/// Defines the languages of the source. ID3 standard lists only 3-character language abbreviations.
		/// </summary>
        public static string Language = "Language";

		/// <summary>
        /// Defines the subtype of the media originated from for example CD or TV. Its value must be one of:
        /// <c>DIG/A</c> - The media is digital data. It is one complete mix/master created from the analog formats "ANA" and/or "TYE".
        /// <c>DIG/AAF</c> - The media is ADD or AAD.
        /// <c>CD/A</c> - The media is composed of digital samples from one or more commercially available CDs. The album these CDs are from is included in OrigAlbum. This is the typical media type for ADD.
        /// <c>CD/S</c> - The media is digital data, possibly in SBD format.
        /// <c>CD/AS</c> - The media is digital data, composed of one or many digital samples. The spectrum of the recording is not complete. A single band-pass from each source is used, plus frequency adjustments.
        /// <c>CD/O</c> - The media is digital data, originating from the referenced CDs and no other digital sources.
        /// <c>CD/OA</c> - The media is digital data, originating from the referenced CDs and no other digital sources. Composed of live synthesis by use of samples.
        /// <c>CD/AB</c> - The media is digital data, originating from the referenced CDs and no other digital sources. Composed of live synthesis by use of samples.
        /// <c>CD/AAF</c>
        /// <c>CDQ/A</c>
        /// <c>SON/A</c> - Digital samples are from one or more commercially available CDs. But the CDs have been attenuated with a dB value specified in the file. Before the attenuation was done the album title was listed in the OrigAlbum. This is the typical media type for RTS.
        /// <c>SON/AAA</c> - Audio-to-audio equalisation with additional audio effects. The media source is under license.
        /// <c>SON/AA</c> - Filters only, doing equalisations and/or general spectrum shape changes. The media source is under license.
        /// <c>SON/A</c>
        /// <c>WEB/A</c>
        /// <c>WEB/S</c>
        /// <c>WEB/M</c>
        /// <c>WEB/AA</c>
        /// <c>FM|AM/A</c>
        /// <c>VID/AAA</c>
        /// <c>VID/AS</c>
        /// <c>VID/A-MC</c>
        /// <c>V&amp;S/AA</c>
        /// <c>TEL/A</c>
        /// <c>VID/A</c> - A media only digital source of studio quality. This media type is typically used for radio jingles but also songs.
        /// <c>VID/AAA</c>
        /// <c>VCD/S</c>
        /// <c>DVD/S</c>
        /// <c>FM|AM/A</c>
        /// <c>FM|AM/S</c>
        /// <c>TV/A</c>
        /// <c>TV/S</c>
        /// <c>VID/AAF</c>
        /// <c>VID/E-MA</c>
        /// <c>VID/OA</c>
        /// <c>VID/S</c>
        /// <c>VID/AA</c>
        /// </summary>
        public static string MediaType = "MediaType";

		/// <summary>
		/// Defines the original title of the album that this media was ripped from. This saytes the name of the original work that was summarized. 
		/// </summary>
        public static string OrigAlbum = "OrigAlbum";

		/// <summary>
		/// Defines the original filename from which the sound was created.
		/// </summary>
        public static string OrigFileName = "OrigFileName";

		/// <summary>
		/// Defines the name of the person or persons who wrote/initiated the original work of the media.
        /// Example Lyrics, Libretto.
		/// </summary>
        public static string OrigLyricist = "OrigLyricist";

		/// <summary>
		/// Defines the name of the original artist or artists of the work. Example "Wrote the music".
		/// </summary>
        public static string OrigArtist = "OrigArtist";

		/// <summary>
		/// Defines the artist(s) that performed on this recording - the actual artist/performer of the song. May include multiple artists or conductors.
		/// </summary>
        public static string LeadArtist = "LeadArtist";

		/// <summary>
		/// Performer of the version of song (artist) that appears on an album (if different from the artists). Also artist of a series of albums, if not same as artist tag on each album.
		/// </summary>
        public static string AlbumArtist = "AlbumArtist";

		/// <summary>
		/// Defines the conductor who conducted the song's performance on this recording - if a classical/orchestral song.
		/// </summary>
        public static string Conductor = "Conductor";

		/// <summary>
        /// Defines the name of the artist or remixer who remixed the media to make it sound differently (kind of "version of" the original song, but with great amount of changes).
        /// Example: G-Phat Remix
		/// </summary>
        public static string RemixArtist = "RemixArtist";

		/// <summary>
        /// Defines the number of a part album is divided into. Field for vinyl records or CD's with multi-disks.
        /// Possible values are for example "1/2" (Disk 1 in a 2 disk album) or "2/3" (Disk 2 in a 3 disk set).
		/// </summary>
        public static string DiscNum = "DiscNum";

		/// <summary>
		/// Defines the company that published the media.
		/// </summary>
        public static string Publisher = "Publisher";

		/// <summary>
		/// Defines the number of the track in a set of tracks - i.e. on an album.
		/// </summary>
        public static string TrackNum = "TrackNum";

		/// <summary>
		/// Defines the date or period which describes when the track was recorded.
		/// </summary>
        public static string RecordingDates = "RecordingDates";

		/// <summary>
		/// Defines the name of the internet radio station the track was first released on. 
		/// </summary>
        public static string InternetRadioStation = "InternetRadioStation";

		/// <summary>
		/// Name of the encoder used for encoding the track into media format.
		/// </summary>
        public static string EncoderSettings = "EncoderSettings";

		/// <summary>
		/// Data about the track's origination.
		/// </summary>
        public static string Year = "Year";

		/// <summary>
		/// User-defined text information string (null terminated).
		/// </summary>
        public static string UserText = "UserText";

		/// <summary>
		/// Unsynchronised lyrics/text transcription.
		/// </summary>
        public static string UnsyncedLyrics = "UnsyncedLyrics";

		/// <summary>
		/// URL to further information about the artists of this media. Included in ID3 specifications.
		/// </summary>
        public static string UrlCommercialInfo = "UrlCommercialInfo";

		/// <summary>
		/// URL to copyright information for the media.
		/// </summary>
        public static string UrlCopyright = "UrlCopyright";

		/// <summary>
		/// The actual URL of the media, where it can be bought, or where information on the media can be fetched.
		/// </summary>
        public static string UrlAudioFile = "UrlAudioFile";

		/// <summary>
		/// Official URL of the artist.
		/// </summary>
        public static string UrlArtist = "UrlArtist";

		/// <summary>
		/// Official URL of the audio source.
		/// </summary>
        public static string UrlAudioSource = "UrlAudioSource";

		/// <summary>
		/// URL for the internet radio station the track was released on - it's homepage.
		/// </summary>
        public static string UrlRadioPage = "UrlRadioPage";

		/// <summary>
		/// URL for the payment page of the media.
		/// </summary>
        public static string UrlPayment = "UrlPayment";

		/// <summary>
		/// URL for the publisher's official website.
		/// </summary>
        public static string UrlPublisher = "UrlPublisher";

		/// <summary>
		/// Single Frame - length of name depends on the frame type. User-defined URL - in ID3 specifications.
		/// </summary>
        public static string UrlUser = "UrlUser";

		/// <summary>
		/// Comment to the track - varies from rippers to rippers, and are even specified in ID3v2.4.
		/// </summary>
        public static string Private = "Private";

		/// <summary>
        /// Defines the general tempo/BPM of the media. Values can range from 1 to 65335, where 1 is the slowest possible, and 65335 the fastest.
		/// </summary>
        public static string BeatsPerMinute = "BeatsPerMinute";
    }
}
