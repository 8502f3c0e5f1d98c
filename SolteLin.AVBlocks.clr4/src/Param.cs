using System;

namespace SolteLin.AVBlocks
{
	/// <summary>
	/// String constants defining parameters names. 
	/// Optional params can be used with most of the AVBlocks mediablocks that accept them.
	/// </summary>
	public static class Param
	{
		/// <summary>
		///  Controls whether to reencode a decoded stream in a DemuxerEncoder instance.
		/// (Default is 1.)
		/// </summary>
		public static string ReEncode = "REENCODE_STREAM";

		/// <summary>
		/// Defines if a hardware accelerated encoder will be used. Can be used with video encoders. (Default is 0.)
		/// </summary>
        public static string HardwareEncoder = "HARDWARE_ENCODER";

		/// <summary>
		/// Selects a specific hardware encoder device to use with hardware accelerated encoders. (Default is NULL, autoselect.)
		/// </summary>
        public static string HardwareEncoderDevice = "HARDWARE_ENCODER_DEVICE";

		/// <summary>
		///  Selects specific low level api to use with hardware accelerated encoders. (Default is HwApi.None, autoselect.)
		/// </summary>
        public static string HardwareEncoderApi = "HARDWARE_ENCODER_API";

		/// <summary>
		/// Decoding params names.
		/// </summary>
		/// <seealso cref="Param"/>
		public static class Decoder
		{
			/// <summary>
			/// This is the only versatile parameter, which means 
			/// it caters for all different decoders. 
			/// The parameter supports any number of additional AVOptions 
			/// each appended to the end and separated 
			/// by single white-space characters. 
			/// </summary>
			public static string Config = "DECODER_CONFIG";

			/// <summary>
			/// Decoding video params names.
			/// </summary>
			/// <seealso cref="Decoder"/>
            public static class Video
            {
				/// <summary>
				/// When true, damaged frames might also be partially decoded and output. (Default is 0.)
				/// </summary>
                public static string ConcealDefects = "DECODER_VIDEO_CONCEAL_DEFECTS";

                /// <summary>
                /// These are H.264-specific decoder keys, nested under Decoder.Video, so the full
                /// name reads Param.Decoder.Video.H264.VUI.
                /// </summary>
                public static class H264
                {
                    /// <summary>
                    /// This grouping holds only MaxDecFrameBuffering. Its key text does not contain
                    /// VUI, so the class nesting and the key string follow different naming.
                    /// </summary>
                    public static class VUI
                    {
				        /// <summary>
				        ///  The H264 decoder delays output so that it guaranties to produce frames in 
				        /// picture-order-count (POC) sequence which is required to display the video correctly. 
				        /// The parameter configures the buffering by setting a predefined limit, specified by the max_dec_frame_buffering syntax element in the stream SPS. The allowed range is [1-16]. If not defined, the max_dec_frame_buffering element is used.
				        /// </summary>
				        /// <remarks>
				        /// Use it when you want the decoder to use different 
				        /// buffering than the requested by the input bit-stream for 
				        /// the sake of performance or reduced memory requirements.
				        /// </remarks>
                        public static string MaxDecFrameBuffering = "DECODER_H264_MAX_DEC_FRAME_BUFFERING";
                    }
                }
            }
		}

		/// <summary>
		/// Video processing params. 
		/// </summary>
        public static class Video
        {
            /// <summary>
            /// Video frame rate conversion params names.
            /// </summary>
            public static class FrameRateConverter
            {
                /// <summary>
                /// Defines the video frame rate conversion method. It must be one of the VideoFrameRate enumeration values.
                /// </summary>
                public static string Use = "VIDEO_FRAME_RATE_FILTER";

                /// <summary>
                /// Defines if the video frame rate conversion should be performed in real-time. (Default is 0.)
                /// </summary>
                public static string RealTime = "VIDEO_FRAME_RATE_FILTER_REAL_TIME";
            }

            /// <summary>
            /// Video deinterlacing params names.
            /// </summary>
            public static class Deinterlacing
            {
                /// <summary>
                /// Defines the deinterlacing method. It must be one of the DeinterlacingMethod enumeration values.
                /// </summary>
                public static string Method = "DEINTERLACING_METHOD";

                /// <summary>
                /// Defines the minimum threshold for deinterlacing. It must be one of TFfConstants enumeration values. The parameter is only used with DeinterlacingMethod.Threshold.
                /// </summary>
                public static string Threshold = "DEINTERLACING_THRESHOLD";
            }

            /// <summary>
            /// Video resize params
            /// </summary>
            public static class Resize
            {
                /// <summary>
                /// Defines method for interpolating destination pixel values. It must be one of the ResizeInterpolationMethod enumeration values.
                /// </summary>
                public static string InterpolationMethod = "RESIZE_INTERPOLATION_METHOD";
            }

            /// <summary>
            /// Video overlay params
            /// </summary>
            public static class Overlay
            {
                /// <summary>
                /// Defines the overlay mode. It must be one of the OverlayMode enumeration values.
                /// </summary>
                public static string Mode = "OVERLAY_MODE";

                /// <summary>
                /// Obsolete, use <see cref="LocationX"/> instead
                /// </summary>
                [Obsolete("Please use SolteLin.AVBlocks.Param.Video.Overlay.LocationX")]
                public static string BackgroundX = "OVERLAY_LOCATION_X";

                /// <summary>
                /// Obsolete, use <see cref="LocationY"/> instead
                /// </summary>
                [Obsolete("Please use SolteLin.AVBlocks.Param.Video.Overlay.LocationY")]
                public static string BackgroundY = "OVERLAY_LOCATION_Y";

                /// <summary>
                /// Defines the horizontal coordinate of the upper left corner of the foreground video on the background video. (Default is 0.)
                /// <para>Note: Alternative to OVERLAY_BACKGROUND_X</para>
                /// </summary>
                public static string LocationX = "OVERLAY_LOCATION_X";

                /// <summary>
                /// Defines the vertical coordinate of the upper left corner of the foreground video on the background video. (Default is 0.)
                /// <para>Note: Alternative to OVERLAY_BACKGROUND_Y</para>
                /// </summary>
                public static string LocationY = "OVERLAY_LOCATION_Y";

                /// <summary>
                /// Defines the alpha value used to linear blend the background video with the OVERLAY_FOREGROUND_BUFFER_FORMAT buffer. (Allowed range is [0, 1], default is 1.)
                /// </summary>
                public static string BackgroundAlpha = "OVERLAY_BACKGROUND_ALPHA";

                /// <summary>
                /// Defines an external memory buffer, with OVERLAY_FOREGROUND_BUFFER_FORMAT format, which is used to create the foreground video for the mediablock. The foreground buffer is scaled to the output video size.
                /// </summary>
                public static string ForegroundBuffer = "OVERLAY_FOREGROUND_BUFFER";

                /// <summary>
                /// Defines the format of the foreground buffer. (Default is PixelFormat.RGB_32_Premultiplied_Alpha.)
                /// </summary>
                public static string ForegroundBufferFormat = "OVERLAY_FOREGROUND_BUFFER_FORMAT";

                /// <summary>
                /// Defines the alpha value used to linear blend the foreground video with the OVERLAY_FOREGROUND_BUFFER_FORMAT buffer. (Allowed range is [0, 1], default is 0.5.)
                /// </summary>
                public static string ForegroundAlpha = "OVERLAY_FOREGROUND_ALPHA";
            }

            /// <summary>
            /// Video cropping params
            /// </summary>
            public static class Crop
            {
                /// <summary>
                /// Number of pixels to crop from the left side. (Default is 0.)
                /// </summary>
                public static string Left = "CROP_LEFT";

                /// <summary>
                /// Number of pixels to crop from the right side. (Default is 0.)
                /// </summary>
                public static string Right = "CROP_RIGHT";

                /// <summary>
                /// Number of pixels to crop from the top side. (Default is 0.)
                /// </summary>
                public static string Top = "CROP_TOP";

                /// <summary>
                /// Number of pixels to crop from the bottom side. (Default is 0.)
                /// </summary>
                public static string Bottom = "CROP_BOTTOM";
            }

            /// <summary>
            /// Video padding params
            /// </summary>
            public static class Pad
            {
                /// <summary>
                /// Number of pixels to pad to the left side. (Default is 0.)
                /// </summary>
                public static string Left = "PAD_LEFT";

                /// <summary>
                /// Number of pixels to pad to the right side. (Default is 0.)
                /// </summary>
                public static string Right = "PAD_RIGHT";

                /// <summary>
                /// Number of pixels to pad to the top side. (Default is 0.)
                /// </summary>
                public static string Top = "PAD_TOP";

                /// <summary>
                /// Number of pixels to pad to the bottom side. (Default is 0.)
                /// </summary>
                public static string Bottom = "PAD_BOTTOM";

                /// <summary>
                /// Pad value for the color, defined as a 32-bit unsigned value associated with the fourth byte.
                /// </summary>
                public static string Color = "PAD_COLOR";
            }
        }

		/// <summary>
		/// Multiplexing params names.
		/// </summary>
		/// <see cref="Param"/>
		public static class Muxer
		{
			/// <summary>
			/// Parameters for the MP4 muxer.
			/// </summary>
			/// <remarks>
			/// <para>If FastStart is true: 1) The multiplexing process will require additional time 
			/// since the file must be moved in order for the moov atom (a.k.a metadata) to be at the start. 
			/// 2) The file must have temporary write permissions.</para>
			/// <para>If FastStartUseTempFile is true: 1) The file will be written directly to disk 
			/// instead of being written to temp file and at the end of the muxing process the file is copied 
			/// to destination output stream. 2) FastStart cannot be enabled.</para>
			/// </remarks>
			/// <seealso cref="Muxer"/>
            public static class MP4
            {
				/// <summary>
				/// If Defined the moov atom (a.k.a metadata) will be placed at the start of the file. (Default is 0 - disabled.)
				/// </summary>
                public static string FastStart = "MUXER_MP4_FAST_START";

				/// <summary>
				/// If defined the muxing process will be done directly the specified file. (Default is 0 - disabled.)
				/// </summary>
                public static string FastStartUseTempFile = "MUXER_MP4_FAST_START_USE_TEMP_FILE";

				/// <summary>
				/// If defined the muxing process will be done in the specified directory. (Default is NULL)
				/// </summary>
                public static string FastStartTempFileDirectory = "MUXER_MP4_FAST_START_TEMP_FILE_DIRECTORY";
            }
		}

		/// <summary>
		/// Demultiplexing params names.
		/// </summary>
		/// <see cref="Param"/>
        public static class Demuxer
        {
			/// <summary>
			/// Parameters for the MPEG-TS/PS/ES Demuxer.
			/// </summary>
			/// <seealso cref="Demuxer"/>
            public static class Mpeg
			{
				/// <summary>
				/// The ID of the program which will be demuxed. If not defined, the demuxer will pick the first program found in the stream.
				/// </summary>
				/// <remarks>
				/// Single Program Transport Stream (SPTS) defines the default value for this parameter. 
				/// If you know beforehand that a multiple program transport stream carries the desired program 
				/// configure the Demuxer to pick it up, otherwise it will pick the first available program, 
				/// which might not be the one you expect to handle.
				/// </remarks>
				public static string ProgramNumber = "DEMUXER_MPEG_PROGRAM_NUMBER";

				/// <summary>
				/// The Packet ID (PID) of the demiltiplexed packets.
				/// If not defined, the demultiplexer will use the PID of the first created stream.
				/// </summary>
				/// <remarks>
				/// If you know beforehand that the stream you want to demux uses the packet ID stored in this parameter 
				/// (i.e. to tell subtitles from audio or video stream) the most efficient way is to set it up before calling Open() on the Demuxer.
				/// </remarks>
				public static string PacketId = "DEMUXER_MPEG_PACKET_ID";
			}
        }

        /// <summary>
        /// Encoder parameter names, grouped by media type and codec. Each value is the key text
        /// passed to the native library, so editing a string changes the lookup while all C# code
        /// still compiles.
        /// </summary>
        public static class Encoder
        {
            /// <summary>
            /// Audio encoder keys. Codecs with a setting of the same C# name still use distinct key
            /// strings.
            /// </summary>
            public static class Audio
            {
                public static class MPEG1
                {
                    /// <summary>
                    /// The MPEG1 class name differs from the MPEGAUDIO text inside its keys.
                    /// Callers match on the string, not on the class name.
                    /// </summary>
                    public static string ForceV1 = "ENCODER_MPEGAUDIO_FORCE_V1";
                    /// <summary>
                    /// This shares its C# name with AAC.StereoMode, but the key text differs, so
                    /// the two are not interchangeable.
                    /// </summary>
                    public static string StereoMode = "ENCODER_MPEGAUDIO_STEREOMODE";
                }

                public static class AAC
                {
                    /// <summary>
                    /// This is a separate key from the MPEG1 stereo mode.
                    /// </summary>
                    public static string StereoMode = "ENCODER_AAC_STEREOMODE";
                }

                public static class Vorbis
                {
                    /// <summary>
                    /// Vorbis and WMA both expose a field named Quality, but each maps to its own
                    /// key string.
                    /// </summary>
                    public static string Quality = "ENCODER_VORBIS_QUALITY";
                }

                public static class WMA
                {
                    public static string Quality = "ENCODER_WMA_QUALITY";
                }
            }

            /// <summary>
            /// Video encoder keys, grouped per codec.
            /// </summary>
            public static class Video
            {
                public static class MPEG2
                {
                    /// <summary>
                    /// GOPSize here and GOPLength under H265 are different keys. A value set for
                    /// one codec is not taken from the other's name.
                    /// </summary>
                    public static string GOPSize = "ENCODER_MPEG2VIDEO_GOPSIZE";
                    /// <summary>
                    /// This is a separate key from GOPSize.
                    /// </summary>
                    public static string IPDistance = "ENCODER_MPEG2VIDEO_IPDISTANCE";
                    public static string VBVBufferSize = "ENCODER_MPEG2VIDEO_VBV_BUFFER_SIZE";
                }

                /// <summary>
                /// The H.264 encoder keys. Several C# names drop parts of the key text; for
                /// example, Profile maps to a key ending in PROFILE_IDC, and PictureCodingType to
                /// one containing PIC_CODING_TYPE.
                /// </summary>
                public static class H264
                {
                    public static string Profile = "ENCODER_H264_PROFILE_IDC";
                    public static string EntropyCodingMode = "ENCODER_H264_ENTROPY_CODING_MODE";
                    public static string NumBFrames = "ENCODER_H264_NUM_B_FRAMES";
                    public static string TreatBFramesAsReference = "ENCODER_H264_TREAT_B_FRAMES_AS_REFERENCE";
                    public static string NumRefFrames = "ENCODER_H264_NUM_REF_FRAMES";
                    public static string NumSlices = "ENCODER_H264_NUM_SLICES";
                    /// <summary>
                    /// This key ends in LEVEL_IDC, like Profile.
                    /// </summary>
                    public static string Level = "ENCODER_H264_LEVEL_IDC";
                    public static string DeblockingFilter = "ENCODER_H264_DEBLOCKING_FILTER_IDC";
                    /// <summary>
                    /// Alpha and Beta are separate keys that sit beside DeblockingFilter, which has
                    /// its own key.
                    /// </summary>
                    public static string DeblockingFilterAlpha = "ENCODER_H264_DEBLOCKING_FILTER_ALPHA";
                    public static string DeblockingFilterBeta = "ENCODER_H264_DEBLOCKING_FILTER_BETA";
                    public static string Transform8x8 = "ENCODER_H264_TRANSFORM8X8";
                    public static string DirectPredMode = "ENCODER_H264_DIRECT_PRED_MODE";
                    public static string QualitySpeed = "ENCODER_H264_QUALITY_SPEED";
                    /// <summary>
                    /// The X and Y search ranges are two independent keys.
                    /// </summary>
                    public static string MERangeSearchX = "ENCODER_H264_ME_RANGE_SEARCH_X";
                    public static string MERangeSearchY = "ENCODER_H264_ME_RANGE_SEARCH_Y";
                    public static string MESplitMode = "ENCODER_H264_ME_SPLIT_MODE";
                    public static string MEMethod = "ENCODER_H264_ME_METHOD";
                    public static string PictureCodingType = "ENCODER_H264_PIC_CODING_TYPE";
                    /// <summary>
                    /// The method and the three quant keys below are separate entries. The I, P and
                    /// B quant values each have their own key.
                    /// </summary>
                    public static string RateControlMethod = "ENCODER_H264_RATE_CONTROL_METHOD";
                    public static string RateControlQuantI = "ENCODER_H264_RATE_CONTROL_QUANT_I";
                    public static string RateControlQuantP = "ENCODER_H264_RATE_CONTROL_QUANT_P";
                    public static string RateControlQuantB = "ENCODER_H264_RATE_CONTROL_QUANT_B";
                    /// <summary>
                    /// KeyFrameInterval and KeyFrameIDRInterval are two distinct keys.
                    /// </summary>
                    public static string KeyFrameInterval = "ENCODER_H264_KEY_FRAME_INTERVAL";
                    public static string KeyFrameIDRInterval = "ENCODER_H264_KEY_FRAME_IDR_INTERVAL";
                    public static string AccessUnitDelimiters = "ENCODER_H264_ACCESS_UNIT_DELIMITERS";
                    public static string FixedFramerate = "ENCODER_H264_FIXED_FRAMERATE";
                }

                /// <summary>
                /// The H.265 encoder keys. Profile and Level again map to keys ending in IDC,
                /// matching the H264 naming.
                /// </summary>
                public static class H265
                {
                    public static string Profile = "ENCODER_H265_PROFILE_IDC";
                    public static string Level = "ENCODER_H265_LEVEL_IDC";
                    public static string Tier = "ENCODER_H265_TIER";
                    public static string GOPLength = "ENCODER_H265_GOP_LENGTH";
                }

                /// <summary>
                /// Unlike the other keys these are const, so their text is copied into calling
                /// assemblies at compile time. Changing it requires rebuilding those callers as
                /// well.
                /// </summary>
                public static class VP8
                {
                    /// <summary>
                    /// The maximum and minimum key-frame distances are two separate keys.
                    /// </summary>
                    public const string KeyFrameMaxDistance =
                        "ENCODER_VP8_KEY_FRAME_MAX_DISTANCE";

                    public const string KeyFrameMinDistance =
                        "ENCODER_VP8_KEY_FRAME_MIN_DISTANCE";
                }
            }
        }
    }
}
