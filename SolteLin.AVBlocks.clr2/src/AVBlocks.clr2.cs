/*
 * Managed wrappers that mirror objects of a native media library: data buffers, stream
 * descriptions, media samples, metadata attributes and pictures, error details and a .NET Stream
 * adapter. Each wrapper crosses the boundary through the Native class. FromNative or
 * CopyFromNative reads a native object into managed fields and copies any bytes into new managed
 * arrays. ToNative or CopyToNative creates or fills a native object, and a created handle is
 * returned to the caller. The static Meta, MimeType and Param classes hold name strings, and
 * ParameterList is a string-keyed dictionary of objects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;


namespace SolteLin.AVBlocks
{
	//----------------------------------------------------------------------------
	// Represents a binary data buffer.
	//----------------------------------------------------------------------------

	public class MediaBuffer
	{
		//-------------------------------------------------------------------------

		private byte[] buffer;
		/// <summary>
		/// These two fields mark the window of valid data inside buffer. SetData keeps 0 &lt;=
		/// dataOffset &lt; buffer.Length and dataOffset + dataSize &lt;= buffer.Length. The array
		/// constructor sets the window to the whole array, and assigning a new array through Bytes
		/// resets it to an empty window at offset 0.
		/// </summary>
		private int dataOffset;
		private int dataSize;

		//-------------------------------------------------------------------------

		internal MediaBuffer()
		{
		}

		//-------------------------------------------------------------------------

		public MediaBuffer(byte[] data)
		{
			// The array reference is stored as given, not copied, so later changes to the caller's
			// array show through this buffer. A null array is allowed and leaves the window at
			// offset 0 and size 0.
			buffer = data;
			if (null != data)
			{
				dataSize = data.Length;
			}
		}

		//-------------------------------------------------------------------------
		// Gets or sets the buffer data/content 
		//-------------------------------------------------------------------------

		public byte[] Bytes
		{
			get
			{
				return buffer;
			}
			internal set
			{
				// Assigning the array already held is a no-op, so the current window survives. Any
				// other array, including null, empties the window, and SetData must then be called
				// to expose data.
				if (Object.ReferenceEquals(value, buffer))
				{
					return;
				}
				buffer = value;
				this.ResetData();
			}
		}


		//-------------------------------------------------------------------------
		// Gets or sets the offset in bytes of the data within the buffer
		//-------------------------------------------------------------------------

		public int DataOffset
		{
			get
			{
				return dataOffset;
			}
			set
			{
				// The setter keeps the current size and discards SetData's result, so an invalid
				// offset is ignored without notice. For example, with a 100-byte array and size
				// 100, setting the offset to 10 fails because 10 + 100 > 100. Shrink DataSize
				// first, then move DataOffset.
				this.SetData(value, this.dataSize);
			}
		}

		//-------------------------------------------------------------------------
		// Gets or sets the size in bytes of the data within the buffer
		//-------------------------------------------------------------------------

		public int DataSize
		{
			get
			{
				return dataSize;
			}
			set
			{
				// The setter keeps the current offset and also ignores a false result, leaving the
				// old size in place when the new one does not fit.
				this.SetData(this.dataOffset, value);
			}
		}

		//-------------------------------------------------------------------------

		public bool SetData(int dataOffset, int dataSize)
		{
			// Returns false and changes nothing when there is no array or the window falls outside
			// it. With a 100-byte array, SetData(90, 10) succeeds, SetData(90, 11) fails, and
			// SetData(100, 0) fails because the offset must lie strictly inside the array. On a
			// zero-length array every call fails.
			if (null == buffer)
			{
				return false;
			}
			if (dataOffset < 0 || dataOffset >= buffer.Length)
			{
				return false;
			}
			if (dataSize < 0 || (dataOffset + dataSize) > buffer.Length)
			{
				return false;
			}
			// Both fields are written only after every check has passed, so a failed call leaves
			// the previous window intact.
			this.dataOffset = dataOffset;
			this.dataSize = dataSize;
			return true;
		}

		//-------------------------------------------------------------------------

		private void ResetData()
		{
			dataOffset = 0;
			dataSize = 0;
		}

		//-------------------------------------------------------------------------

		internal IntPtr ToNative()
		{
			// Without an array no native object is created and the caller gets a zero handle.
			if (null == buffer)
			{
				return IntPtr.Zero;
			}
			// The native buffer is sized to the data window, not to the whole managed array.
			IntPtr nativeBuffer = Native.AVBlocksCreateMediaBuffer(dataSize);
			if (dataSize > 0)
			{
				IntPtr nativeData = Native.MediaBuffer_start(nativeBuffer);
				// Only the window is copied. With offset 16 and size 32, managed bytes 16 through
				// 47 land at the start of the native memory.
				Marshal.Copy(buffer, dataOffset, nativeData, dataSize);
				// The native data range is set to start at 0, because the window was copied to the
				// beginning. When the size is 0 an empty native buffer is still returned, and
				// nothing is copied.
				Native.MediaBuffer_setData(nativeBuffer, 0, dataSize);
			}
			return nativeBuffer;
		}

		//-------------------------------------------------------------------------

		internal static MediaBuffer FromNative(IntPtr native)
		{
			if (IntPtr.Zero == native)
			{
				return null;
			}
			// The native object's data size and data pointer are read first, and the pointer is
			// used only when the size is positive.
			int nativeDataSize = Native.MediaBuffer_dataSize(native);
			IntPtr nativeData = Native.MediaBuffer_data(native);
			if (nativeDataSize <= 0)
			{
				// Empty native data gives a MediaBuffer with a null array. Calling ToNative on
				// that result returns a zero handle.
				return new MediaBuffer();
			}
			byte[] buffer = new byte[nativeDataSize];
			// The bytes are copied into a fresh array, so the result does not depend on the native
			// memory after this returns.
			Marshal.Copy(nativeData, buffer, 0, nativeDataSize);
			return new MediaBuffer(buffer);
		}
		//-------------------------------------------------------------------------
	}
}

namespace SolteLin.AVBlocks
{
	//----------------------------------------------------------------------------
	// Represents a StreamInfo object.

	public class StreamInfo : ICloneable
	{
		//------------------------------------------------------------------------
		internal MediaType mediaType;
		/// <summary>
		/// The fields are internal so that subclasses and the native copy methods can write them
		/// directly, bypassing the property setters.
		/// </summary>
		internal StreamType streamType;
		internal StreamSubType streamSubType;
		internal double duration;
		internal int id;
		internal int program;
		internal int bitrate;
		internal BitrateMode bitrateMode;
		//------------------------------------------------------------------------
		// constructs a StreamInfo

		internal StreamInfo()
		{
		}

		//----------------------------------------------------------------------
		// copies properties by native stream info

		internal virtual bool CopyFromNative(System.IntPtr nativeSi)
		{
			if (IntPtr.Zero == nativeSi)
			{
				return false;
			}
			// The base copy reads the media type from the native object along with the common
			// fields, so a plain StreamInfo takes on whatever type the native side reports.
			this.mediaType = Native.StreamInfo_mediaType(nativeSi);
			
			this.duration = Native.StreamInfo_duration(nativeSi);
			this.id = Native.StreamInfo_ID(nativeSi);
			program = Native.StreamInfo_programNumber(nativeSi);
			streamType = Native.StreamInfo_streamType(nativeSi);
			streamSubType = Native.StreamInfo_streamSubType(nativeSi);
			bitrate = Native.StreamInfo_bitrate(nativeSi);
			bitrateMode = Native.StreamInfo_bitrateMode(nativeSi);
			return true;
		}

		//-------------------------------------------------------------------------
		// copies to native stream info

		internal virtual bool CopyToNative(System.IntPtr nativeSi)
		{
			if (IntPtr.Zero == nativeSi)
			{
				return false;
			}
			// Native audio and video objects are refused here, and their overrides handle them.
			// For other objects this writes duration, ID, program number, stream type and subtype.
			MediaType nativeMediaType = Native.StreamInfo_mediaType(nativeSi);
			if (MediaType.Video == nativeMediaType || MediaType.Audio == nativeMediaType)
			{
				return false;
			}
			Native.StreamInfo_setDuration(nativeSi, this.duration);
			Native.StreamInfo_setID(nativeSi, this.id);
			Native.StreamInfo_setProgramNumber(nativeSi, this.program);
			Native.StreamInfo_setStreamType(nativeSi, this.streamType);
			Native.StreamInfo_setStreamSubType(nativeSi, this.streamSubType);
			return true;
		}

		//----------------------------------------------------------------------
		// creates ConcreteStreamInfo by mediaType of native StreamInfo
		internal static StreamInfo Create(MediaType mediaType)
		{
			// Text and Data share DataStreamInfo. Any other media type gets a plain StreamInfo.
			switch (mediaType)
			{
				case MediaType.Audio:
					return new AudioStreamInfo();
				case MediaType.Video:
					return new VideoStreamInfo();
				case MediaType.Text:
				case MediaType.Data:
					return new DataStreamInfo();
				default:
					break;
			}
			return new StreamInfo();
		}

		//------------------------------------------------------------------------
		// static FromNative as instance CopyFromNative wont init custom fields of inherited sub objects
		internal static StreamInfo FromNative(IntPtr nativeSi)
		{
			if (nativeSi == IntPtr.Zero)
			{
				return null;
			}
			MediaType nativeMediaType = Native.StreamInfo_mediaType(nativeSi);
			// CopyFromNative is virtual, so the subclass chosen by Create runs its own override
			// and fills its extra fields. A failed copy yields null rather than a partly filled
			// object.
			StreamInfo result = Create(nativeMediaType);
			if (result.CopyFromNative(nativeSi))
			{
				return result;
			}
			return null;
		}

		//------------------------------------------------------------------------

		internal IntPtr ToNative()
		{
			// The native creator is picked by MediaType. For any type other than Audio, Video,
			// Text or Data, si stays zero, CopyToNative returns false on it, and a zero handle
			// comes back. Otherwise the new handle is returned whether or not the copy succeeds.
			IntPtr si = System.IntPtr.Zero;

			switch (MediaType)
			{
				case MediaType.Audio:
					si = Native.AVBlocksCreateAudioStreamInfo();
					break;
				case MediaType.Video:
					si = Native.AVBlocksCreateVideoStreamInfo();
					break;
				case MediaType.Text:
				case MediaType.Data:
					si = Native.AVBlocksCreateDataStreamInfo();
					break;
			}
			this.CopyToNative(si);
			return si;
		}

		//----------------------------------------------------------------------

		public MediaType MediaType
		{
			get
			{
				return mediaType;
			}
			// The setter is internal. Subclass constructors fix the type, and CopyFromNative
			// overwrites it in the base class.
			internal set
			{
				mediaType = value;
			}
		}

		//----------------------------------------------------------------------

		public StreamType StreamType
		{
			get
			{
				return streamType;
			}
			set
			{
				streamType = value;
			}
		}

		//----------------------------------------------------------------------

		public StreamSubType StreamSubType
		{
			get
			{
				return streamSubType;
			}
			set
			{
				streamSubType = value;
			}
		}

		//----------------------------------------------------------------------

		public double Duration
		{
			get
			{
				return duration;
			}
			set
			{
				duration = value;
			}
		}
		public int ID
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}
		public int ProgramNumber
		{
			get
			{
				return program;
			}
			set
			{
				program = value;
			}
		}

		//----------------------------------------------------------------------

		public int Bitrate
		{
			get
			{
				return bitrate;
			}
			set
			{
				bitrate = value;
			}
		}

		//----------------------------------------------------------------------

		public BitrateMode BitrateMode
		{
			get
			{
				return bitrateMode;
			}
			set
			{
				bitrateMode = value;
			}
		}

		//----------------------------------------------------------------------
		public virtual Object Clone()
		{
			// MemberwiseClone makes a shallow copy. All fields of this class and of
			// AudioStreamInfo are value types, so for those two types the clone is fully
			// independent of the source.
			return this.MemberwiseClone();
		}

		//----------------------------------------------------------------------

		public virtual void Reset()
		{
			// Reset clears every field except mediaType, so a reset AudioStreamInfo still reports
			// Audio.
			streamType = StreamType.Unknown;
			streamSubType = StreamSubType.Unknown;
			duration = 0;
			id = 0;
			program = 0;
			bitrate = 0;
			bitrateMode = BitrateMode.Unknown;
		}
	}
}



namespace SolteLin.AVBlocks
{
	//----------------------------------------------------------------------------
	// Represents a Audio StreamInfo object

	public class AudioStreamInfo : StreamInfo
	{
		/// <summary>
		/// These audio-only fields are exchanged with the native side only by the overrides below.
		/// </summary>
		private PcmFlags pcmFlags;
		private int channels;
		private AudioChannelFlags channelLayout;
		private int sampleRate;
		private int bitsPerSample;
		private int bytesPerFrame;

		//------------------------------------------------------------------------

		public AudioStreamInfo()
		{
			// The media type is fixed at construction, and CopyFromNative in this class does not
			// change it.
			mediaType = MediaType.Audio;
		}

		//------------------------------------------------------------------------

		public PcmFlags PcmFlags
		{
			get
			{
				return pcmFlags;
			}
			set
			{
				pcmFlags = value;
			}
		}

		//----------------------------------------------------------------------

		public int Channels
		{
			get
			{
				return channels;
			}
			set
			{
				channels = value;
			}
		}

		//----------------------------------------------------------------------

		public AudioChannelFlags ChannelLayout
		{
			get
			{
				return channelLayout;
			}
			set
			{
				channelLayout = value;
			}
		}


		//----------------------------------------------------------------------

		public int SampleRate
		{
			get
			{
				return sampleRate;
			}
			set
			{
				sampleRate = value;
			}
		}

		//----------------------------------------------------------------------

		public int BitsPerSample
		{
			get
			{
				return bitsPerSample;
			}
			set
			{
				bitsPerSample = value;
			}
		}

		//----------------------------------------------------------------------

		public int BytesPerFrame
		{
			get
			{
				return bytesPerFrame;
			}
			set
			{
				bytesPerFrame = value;
			}
		}

		//----------------------------------------------------------------------

		internal override bool CopyToNative(System.IntPtr nativeAsi)
		{
			if (IntPtr.Zero == nativeAsi)
			{
				return false;
			}
			MediaType nativeMediaType = Native.StreamInfo_mediaType(nativeAsi);
			// Only a native audio object is accepted, so audio fields are never written into a
			// stream info of another type.
			if (MediaType.Audio != nativeMediaType)
			{
				return false;
			}
			// The audio-specific fields are written first, then the common fields, then bitrate
			// and bitrate mode. Together these cover every field this object holds except
			// mediaType.
			Native.AudioStreamInfo_setBitsPerSample(nativeAsi, this.bitsPerSample);
			Native.AudioStreamInfo_setBytesPerFrame(nativeAsi, this.bytesPerFrame);
			Native.AudioStreamInfo_setChannelLayout(nativeAsi, this.channelLayout);
			Native.AudioStreamInfo_setChannels(nativeAsi, this.channels);
			Native.AudioStreamInfo_setPcmFlags(nativeAsi, this.pcmFlags);
			Native.AudioStreamInfo_setSampleRate(nativeAsi, this.sampleRate);

			Native.StreamInfo_setDuration(nativeAsi, this.duration);
			Native.StreamInfo_setID(nativeAsi, this.id);
			Native.StreamInfo_setProgramNumber(nativeAsi, this.program);
			Native.StreamInfo_setStreamType(nativeAsi, this.streamType);
			Native.StreamInfo_setStreamSubType(nativeAsi, this.streamSubType);

			Native.StreamInfo_setBitrate(nativeAsi, this.bitrate);
			Native.StreamInfo_setBitrateMode(nativeAsi, this.bitrateMode);
			return true;
		}

		//----------------------------------------------------------------------

		internal override bool CopyFromNative(System.IntPtr nativeAsi)
		{
			if (IntPtr.Zero == nativeAsi)
			{
				return false;
			}
			MediaType nativeMediaType = Native.StreamInfo_mediaType(nativeAsi);
			// The same audio check guards reading. StreamInfo.FromNative always passes an audio
			// handle here because Create chose this class from that same type.
			if (MediaType.Audio != nativeMediaType)
			{
				return false;
			}

			// Every field is read except mediaType, which the constructor has already set to
			// Audio.
			bitsPerSample = Native.AudioStreamInfo_bitsPerSample(nativeAsi);
			bytesPerFrame = Native.AudioStreamInfo_bytesPerFrame(nativeAsi);
			channelLayout = Native.AudioStreamInfo_channelLayout(nativeAsi);
			channels = Native.AudioStreamInfo_channels(nativeAsi);
			pcmFlags = Native.AudioStreamInfo_pcmFlags(nativeAsi);
			sampleRate = Native.AudioStreamInfo_sampleRate(nativeAsi);

			duration = Native.StreamInfo_duration(nativeAsi);
			id = Native.StreamInfo_ID(nativeAsi);
			program = Native.StreamInfo_programNumber(nativeAsi);
			streamType = Native.StreamInfo_streamType(nativeAsi);
			streamSubType = Native.StreamInfo_streamSubType(nativeAsi);

			bitrate = Native.StreamInfo_bitrate(nativeAsi);
			bitrateMode = Native.StreamInfo_bitrateMode(nativeAsi);
			return true;
		}

		//----------------------------------------------------------------------

		public override void Reset()
		{
			// The base fields are cleared first, then the audio fields are set to zero or None.
			base.Reset();
			channels = 0;
			channelLayout = AudioChannelFlags.None;
			sampleRate = 0;
			bitsPerSample = 0;
			bytesPerFrame = 0;
			pcmFlags = PcmFlags.None;
		}
	}


}


namespace SolteLin.AVBlocks
{
	//----------------------------------------------------------------------------
	// Describes a media sample

	public class MediaSample
	{
		//--------------------------------------------------------------------

		MediaBuffer buffer;
		/// <summary>
		/// A sample can carry a managed MediaBuffer, an UnmanagedMediaBuffer, or both, each held
		/// only by reference.
		/// </summary>
		UnmanagedMediaBuffer unmanagedBuffer;
		/// <summary>
		/// Both times start at -1.0 until they are set, which separates "not set" from a real time
		/// of zero.
		/// </summary>
		double startTime = -1.0;
		double endTime = -1.0;
		MediaSampleFlags flags;
		PictureType pictureType;

		//--------------------------------------------------------------------
		public MediaSample()
		{
		}

		//--------------------------------------------------------------------

		public MediaBuffer Buffer
		{
			get
			{
				return buffer;
			}
			set
			{
				buffer = value;
			}
		}

		//--------------------------------------------------------------------

		public UnmanagedMediaBuffer UnmanagedBuffer
		{
			get
			{
				return unmanagedBuffer;
			}
			set
			{
				unmanagedBuffer = value;
			}
		}

		//--------------------------------------------------------------------

		public double StartTime
		{
			get
			{
				return startTime;
			}
			set
			{
				startTime = value;
			}
		}

		//--------------------------------------------------------------------

		public double EndTime
		{
			get
			{
				return endTime;
			}
			set
			{
				endTime = value;
			}
		}

		//--------------------------------------------------------------------

		public MediaSampleFlags Flags
		{
			get
			{
				return flags;
			}
			set
			{
				flags = value;
			}
		}

		//--------------------------------------------------------------------

		public PictureType PictureType
		{
			get
			{
				return pictureType;
			}
			set
			{
				pictureType = value;
			}
		}

		//--------------------------------------------------------------------

		internal void CopyPropsToNative(IntPtr nativeSample)
		{
			// Only timing, flags and picture type are written to the native sample. Neither buffer
			// property is touched by this method or by CopyPropsFromNative.
			Native.MediaSample_setStartTime(nativeSample, StartTime);
			Native.MediaSample_setEndTime(nativeSample, EndTime);
			Native.MediaSample_setFlags(nativeSample, Flags);
			Native.MediaSample_setPictureType(nativeSample, PictureType);
		}
		
		//--------------------------------------------------------------------

		internal void CopyPropsFromNative(IntPtr nativeSample)
		{
			// Values are read through the public setters, overwriting whatever the sample held
			// before.
			StartTime = Native.MediaSample_startTime(nativeSample);
			EndTime = Native.MediaSample_endTime(nativeSample);
			Flags = Native.MediaSample_flags(nativeSample);
			PictureType = Native.MediaSample_pictureType(nativeSample);
		}
		//--------------------------------------------------------------------
	}
}


namespace SolteLin.AVBlocks
{
	//----------------------------------------------------------------------------
	// Describes a single metadata attribute (such as Title, Album, Artist, Comment, etc.)

	public class MetaAttribute
	{
		//--------------------------------------------------------------------

		public MetaAttribute()
		{
		}

		//--------------------------------------------------------------------

		public MetaAttribute(string name, string value)
		{
			// Either argument may be null. The strings are stored as given and checked nowhere in
			// this class.
			Name = name;
			Value = value;
		}

		//--------------------------------------------------------------------

		public string Name
		{
			get;
			set;
		}

		//--------------------------------------------------------------------

		public string Value
		{
			get;
			set;
		}

		//--------------------------------------------------------------------

		internal static MetaAttribute FromNative(IntPtr nativeMetaAttribue)
		{
			if (nativeMetaAttribue == System.IntPtr.Zero)
			{
				return null;
			}
			MetaAttribute metaAttr = new MetaAttribute();
			// Name and value are fetched as managed strings, so the result keeps no link to the
			// native attribute.
			metaAttr.Name = Native.MetaAttribute_nameString(nativeMetaAttribue);
			metaAttr.Value = Native.MetaAttribute_valueString(nativeMetaAttribue);

			return metaAttr;
		}

		//--------------------------------------------------------------------

		internal IntPtr ToNative()
		{
			// Each call creates a new native attribute and returns its handle to the caller.
			// Metadata.ToNative releases that handle after adding it to a list.
			IntPtr nativeMetaAttribue = Native.AVBlocksCreateMetaAttribute();
			Native.MetaAttribute_setName(nativeMetaAttribue, Name);
			Native.MetaAttribute_setValue(nativeMetaAttribue, Value);
			return nativeMetaAttribue;
		}
	}
}

namespace SolteLin.AVBlocks
{
	//----------------------------------------------------------------------------
	// Metadata wrapper for meta attributes container

	public class Metadata
	{
		/// <summary>
		/// Both lists are created with the object and never replaced. The Attributes and Pictures
		/// properties return these live lists, so callers add to or remove from them directly.
		/// </summary>
		List<MetaAttribute> attributes = new List<MetaAttribute>();
		List<MetaPicture> pictures = new List<MetaPicture>();

		public IList<MetaAttribute> Attributes
		{
			get
			{
				return attributes;
			}
		}
		public IList<MetaPicture> Pictures
		{
			get
			{
				return pictures;
			}
		}

		//--------------------------------------------------------------------

		internal static Metadata FromNative(IntPtr nativeMetadata)
		{
			if (IntPtr.Zero == nativeMetadata)
			{
				return null;
			}
			// map attributes
			Metadata managedMetadata = new Metadata();

			// A zero list handle is skipped, so a native object missing one of its lists still
			// yields an empty managed list instead of an error.
			IntPtr nativeMetaAttributeList = Native.Metadata_attributes(nativeMetadata);
			if(nativeMetaAttributeList != IntPtr.Zero)
			{
				int nativeMetaAttributesCount = Native.MetaAttributeList_count(nativeMetaAttributeList);
				for (int i = 0; i < nativeMetaAttributesCount; i++)
				{
					IntPtr nativeMetaAttr = Native.MetaAttributeList_at(nativeMetaAttributeList, i);
					// Items are converted one by one with indices 0 to count-1, so the managed
					// order matches the native order.
					MetaAttribute managedMetaAttr = MetaAttribute.FromNative(nativeMetaAttr);
					managedMetadata.Attributes.Add(managedMetaAttr);
				}
			}

			// Pictures are handled the same way as attributes, each one copied into a MetaPicture
			// that owns its own byte array.
			IntPtr nativeMetaPictureList = Native.Metadata_pictures(nativeMetadata);
			if (nativeMetaPictureList != System.IntPtr.Zero)
			{
				int nativeMetaPicturesCount = Native.MetaPictureList_count(nativeMetaPictureList);
				for (int i = 0; i < nativeMetaPicturesCount; i++)
				{
					IntPtr nativeMetaPic = Native.MetaPictureList_at(nativeMetaPictureList, i);
					MetaPicture managedMetaPic = MetaPicture.FromNative(nativeMetaPic);
					managedMetadata.Pictures.Add(managedMetaPic);
				}
			}

			return managedMetadata;
		}

		//--------------------------------------------------------------------

		internal IntPtr ToNative()
		{
			// A new native metadata object is created, and its own attribute and picture lists are
			// fetched and then filled. The caller receives the metadata handle.
			IntPtr nativeMetadata = Native.AVBlocksCreateMetadata();
			
			IntPtr nativeMetaAttributeList = Native.Metadata_attributes(nativeMetadata);
			IntPtr nativeMetaPictureList = Native.Metadata_pictures(nativeMetadata);

			
			foreach(MetaAttribute managedMetaAttr in Attributes)
			{
				IntPtr nativeMetaAttr = managedMetaAttr.ToNative();
				Native.MetaAttributeList_add(nativeMetaAttributeList, nativeMetaAttr);
				// The handle from ToNative is released right after the add, leaving the list as
				// the holder of the item.
				Native.Reference_release(nativeMetaAttr);
			}

			foreach(MetaPicture managedMetaPic in Pictures)
			{
				IntPtr nativeMetaPic = managedMetaPic.ToNative();
				Native.MetaPictureList_add(nativeMetaPictureList, nativeMetaPic);
				// Pictures follow the same create, add and release order as attributes.
				Native.Reference_release(nativeMetaPic);
			}
			return nativeMetadata;
		}
	}
}

namespace SolteLin.AVBlocks
{
	//----------------------------------------------------------------------------
	// Stream callbacks 

	class StreamProxy
	{
		private Stream stream;
		/// <summary>
		/// The callback structure stores every delegate created below. Holding them in this field
		/// keeps the delegates reachable for as long as the proxy lives, which native code calling
		/// through them needs.
		/// </summary>
		private Native.StreamCallback nativeStream = new Native.StreamCallback();

		internal StreamProxy(Stream stream)
		{
			this.stream = stream;
			// The context pointer is left at zero, and each callback ignores its context argument
			// and works on this proxy's stream field instead.
			nativeStream.Context = IntPtr.Zero;
			nativeStream.Open = new Native.StreamOpenCallback(Open);
			nativeStream.Close = new Native.StreamCloseCallback(Close);
			nativeStream.IsOpen = new Native.StreamIsOpenCallback(IsOpen);
			nativeStream.CanRead = new Native.StreamCanReadCallback(CanRead);
			nativeStream.CanWrite = new Native.StreamCanWriteCallback(CanWrite);
			nativeStream.CanSeek = new Native.StreamCanSeekCallback(CanSeek);
			nativeStream.Read = new Native.StreamReadCallback(Read);
			nativeStream.Write = new Native.StreamWriteCallback(Write);
			nativeStream.Size = new Native.StreamSizeCallback(Size);
			nativeStream.Position = new Native.StreamPositionCallback(Position);
			nativeStream.Seek = new Native.StreamSeekCallback(Seek);
		}

		public Stream Stream
		{
			get
			{
				return this.stream;
			}
			set
			{
				this.stream = value;
			}
		}

		public Native.StreamCallback NativeStreamCallback
		{
			get
			{
				// Null is returned when no stream is attached, so a missing stream is visible
				// before any callback is handed over.
				if (null == this.stream)
				{
					return null;
				}
				return nativeStream;
			}
		}

		/// <summary>
		/// Open opens nothing. It only reports whether a stream is attached, and IsOpen does the
		/// same.
		/// </summary>
		private bool Open(IntPtr context)
		{
			if (this.stream == null)
			{
				return false;
			}
			return true;
		}

		private void Close(IntPtr context)
		{
			if (this.stream != null)
			{
				// Close closes the .NET stream and drops the reference. After that, every callback
				// fails: booleans return false, Size returns 0 and Position returns -1.
				this.stream.Close();
				this.stream = null;
			}
		}
		private bool IsOpen(IntPtr context)
		{
			if (this.stream == null)
			{
				return false;
			}
			return true;
		}

		private bool CanRead(IntPtr context)
		{
			if (this.stream == null)
			{
				return false;
			}
			// Each capability query forwards to the stream and reports false once no stream is
			// attached.
			return this.stream.CanRead;
		}

		private bool CanWrite(IntPtr context)
		{
			if (this.stream == null)
			{
				return false;
			}
			return this.stream.CanWrite;
		}

		private bool CanSeek(IntPtr context)
		{
			if (this.stream == null)
			{
				return false;
			}
			return this.stream.CanSeek;
		}

		private bool Read(IntPtr nativeBuffer, int bufferSize, ref int totalRead, IntPtr context)
		{
			if (null == this.stream)
			{
				return false;
			}
			// A negative size is refused, while a size of 0 goes on to a zero-length read that
			// returns true.
			if (bufferSize < 0)
			{
				return false;
			}
			// A temporary managed array is allocated on every call. An exception from Stream.Read
			// returns false without assigning totalRead.
			byte[] buffer = new byte[bufferSize];
			try
			{
				totalRead = stream.Read(buffer, 0, bufferSize);
			}
			catch
			{
				return false;
			}
			if (totalRead > 0)
			{
				// Only the bytes actually read are copied. If bufferSize is 4096 and the stream
				// returns 1000, then 1000 bytes are copied, totalRead is 1000, and the call
				// returns true. A return of 0 at end of stream copies nothing and still returns
				// true.
				Marshal.Copy(buffer, 0, nativeBuffer, totalRead);
			}

			return true;
		}
		private bool Write(IntPtr nativeBuffer, int dataSize, IntPtr context)
		{
			if (null == this.stream)
			{
				return false;
			}
			if (dataSize < 0)
			{
				return false;
			}
			// The native bytes are copied into a managed array first, because Stream.Write accepts
			// only managed arrays. For size 0 the copy is skipped and an empty write is issued.
			byte[] buffer = new byte[dataSize];
			if (dataSize > 0)
			{
				Marshal.Copy(nativeBuffer, buffer, 0, dataSize);
			}
			try
			{
				// Any exception from the stream is turned into a false return instead of crossing
				// back into native code.
				stream.Write(buffer, 0, dataSize);
			}
			catch
			{
				return false;
			}
			return true;
		}


		private long Size(IntPtr context)
		{
			if (null == this.stream)
			{
				return 0;
			}
			try
			{
				// Stream.Length throws NotSupportedException on streams that cannot seek, and that
				// failure, like any other, is reported as size 0.
				return stream.Length;
			}
			catch
			{
				return 0;
			}
		}

		private long Position(IntPtr context)
		{
			if (null == this.stream)
			{
				return -1;
			}
			try
			{
				// A failure to get the position is reported as -1, which is the same value
				// returned when no stream is attached.
				return stream.Position;
			}
			catch
			{
				return -1;
			}
		}

		private bool Seek(long position, IntPtr context)
		{
			if (null == this.stream)
			{
				return false;
			}
			try
			{
				// Seeking is always absolute from the start, and it counts as a success only if
				// the stream lands exactly on the requested spot. Seek(500) returning 500 gives
				// true, while a stream that stops at 400 gives false.
				long newPos = stream.Seek(position, SeekOrigin.Begin);
				return newPos == position;
			}
			catch
			{
				return false;
			}
		}
	}
}

namespace SolteLin.AVBlocks
{

	//----------------------------------------------------------------------------
	// Describes an error
	//----------------------------------------------------------------------------

	public class ErrorInfo : ICloneable
	{
		/// <summary>
		/// All fields are set only through internal setters, so outside code can read an ErrorInfo
		/// but not change it.
		/// </summary>
		private int code;
		private ErrorFacility facility;
		private string msg;
		private string hint;
		private string block;

		//--------------------------------------------------------------------

		internal ErrorInfo()
		{
		}

		//--------------------------------------------------------------------

		public int Code
		{
			get
			{
				return code;
			}
			internal set
			{
				code = value;
			}
		}

		//--------------------------------------------------------------------

		public ErrorFacility Facility
		{
			get
			{
				return facility;
			}

			internal set
			{
				facility = value;
			}
		}

		//--------------------------------------------------------------------

		public string Message
		{
			get
			{
				return msg;
			}

			internal set
			{
				msg = value;
			}
		}
		//-------------------------------------------------------------------------

		public string Hint
		{
			get
			{
				return hint;
			}
			internal set
			{
				hint = value;
			}
		}
		//-------------------------------------------------------------------------

		public string Block
		{
			get
			{
				return block;
			}
			internal set
			{
				block = value;
			}
		}

		//--------------------------------------------------------------------

		public Object Clone()
		{
			// Clone copies each field into a new instance. The strings are immutable, so sharing
			// them keeps the copy independent.
			ErrorInfo ei = new ErrorInfo();

			ei.Code = this.Code;
			ei.Facility = this.Facility;
			ei.Hint = this.Hint;
			ei.Message = this.Message;
			ei.Block = this.Block;
			return ei;
		}


		//--------------------------------------------------------------------

		internal bool CopyFromNative(IntPtr nativeError)
		{
			if (IntPtr.Zero == nativeError)
			{
				return false;
			}
			// All five fields are overwritten from the native error. A zero handle leaves the
			// object untouched and returns false.
			Code = Native.ErrorInfo_code(nativeError);
			Facility = Native.ErrorInfo_facility(nativeError);
			Block = Native.ErrorInfo_blockString(nativeError);
			Hint = Native.ErrorInfo_hintString(nativeError);
			Message = Native.ErrorInfo_messageString(nativeError);
			return true;
		}
		//--------------------------------------------------------------------
	}
}


namespace SolteLin.AVBlocks
{
	//----------------------------------------------------------------------------
	// Describes a single metadata picture ( image ) object

	public class MetaPicture
	{
		/// <summary>
		/// The array is held by reference, and neither the setter nor ToNative copies it.
		/// </summary>
		private byte[] buffer;

		public string MimeType
		{
			get;
			set;
		}

		//--------------------------------------------------------------------

		public MetaPictureType PictureType
		{
			get;
			set;
		}

		//--------------------------------------------------------------------

		public string Description
		{
			get;
			set;
		}

		//--------------------------------------------------------------------

		public byte[] Bytes
		{
			get
			{
				return this.buffer;
			}
			set
			{
				// Assigning the same array again does nothing. Any other value, null included,
				// replaces the stored reference.
				if (Object.ReferenceEquals(value, buffer))
				{
					return;
				}
				buffer = value;
			}
		}

		//--------------------------------------------------------------------

		internal static MetaPicture FromNative(IntPtr nativeMetaPicture)
		{
			if (nativeMetaPicture == IntPtr.Zero)
			{
				return null;
			}

			MetaPicture metaPic = new MetaPicture();

			metaPic.MimeType = Native.MetaPicture_mimeTypeString(nativeMetaPicture);
			metaPic.Description = Native.MetaPicture_descriptionString(nativeMetaPicture);
			metaPic.PictureType = Native.MetaPicture_pictureType(nativeMetaPicture);

			// The size is read before the data pointer is used. A size of 0 gives an empty array,
			// not null, and the pointer is then never touched.
			int nativedDataSize = Native.MetaPicture_dataSize(nativeMetaPicture);
			IntPtr nativeData = Native.MetaPicture_data(nativeMetaPicture);
			byte[] buffer = new byte[nativedDataSize];
			if (nativedDataSize > 0)
			{
				Marshal.Copy(nativeData, buffer, 0, nativedDataSize);
			}
			metaPic.Bytes = buffer;

			return metaPic;
		}

		//--------------------------------------------------------------------

		internal IntPtr ToNative()
		{
			IntPtr nativeMetaPicture = Native.AVBlocksCreateMetaPicture();

			Native.MetaPicture_setMimeType(nativeMetaPicture, MimeType);
			Native.MetaPicture_setPictureType(nativeMetaPicture, PictureType);
			Native.MetaPicture_setDescription(nativeMetaPicture, Description);

			// A default GCHandle is not allocated, so the Free call below only runs when the array
			// was actually pinned.
			GCHandle gch = new GCHandle();

			if (this.Bytes != null && this.Bytes.Length > 0)
			{
				// Pinning stops the garbage collector from moving the array while its address is
				// passed to native code. A null or empty array skips this, and no data is set on
				// the native picture.
				gch = GCHandle.Alloc(this.Bytes, GCHandleType.Pinned);
				IntPtr bytesPtr = Marshal.UnsafeAddrOfPinnedArrayElement(this.Bytes, 0);
				Native.MetaPicture_setData(nativeMetaPicture, bytesPtr, this.Bytes.Length);
			}

			// NOTE: well, we used native array data directly. implementation copies data
			if (gch.IsAllocated)
			{
				gch.Free();
			}
			return nativeMetaPicture;
		}
	}

}


namespace SolteLin.AVBlocks
{

	/// <summary>
	/// Attribute name strings meant for MetaAttribute.Name. They are public static fields without
	/// readonly, so any code can reassign them.
	/// </summary>
	public static class Meta
	{
		//--------------------------------------------------------------------
		public static string Comment = "Comment";

		//most invloved people (producers, ....)
		public static string InvolvedPeople = "InvolvedPeople";
		public static string PlayCounter = "PlayCounter";
		public static string Popularimeter = "Popularimeter";
		public static string Album = "Album";
		public static string Composer = "Composer";
		public static string Genre = "Genre";
		public static string Copyright = "Copyright";
		public static string Date = "Date";
		public static string EncodedBy = "EncodedBy";
		public static string Lyricist = "Lyricist";
		public static string FileType = "FileType";
		public static string Time = "Time";
		public static string ContentGroup = "ContentGroup";
		public static string Title = "Title";
		public static string Subtitle = "Subtitle";
		public static string Language = "Language";
		public static string MediaType = "MediaType";
		public static string OrigAlbum = "OrigAlbum";
		public static string OrigFileName = "OrigFileName";
		public static string OrigLyricist = "OrigLyricist";
		public static string OrigArtist = "OrigArtist";
		public static string LeadArtist = "LeadArtist";
		public static string AlbumArtist = "AlbumArtist";
		public static string Conductor = "Conductor";
		public static string RemixArtist = "RemixArtist";
		public static string DiscNum = "DiscNum"; //position in set
		public static string Publisher = "Publisher";
		public static string TrackNum = "TrackNum";
		public static string RecordingDates = "RecordingDates";
		public static string InternetRadioStation = "InternetRadioStation";
		public static string EncoderSettings = "EncoderSettings"; //stores command line of source/codec
		public static string Year = "Year";
		public static string UserText = "UserText";
		public static string UnsyncedLyrics = "UnsyncedLyrics";
		public static string UrlCommercialInfo = "UrlCommercialInfo";
		public static string UrlCopyright = "UrlCopyright";
		public static string UrlAudioFile = "UrlAudioFile";
		public static string UrlArtist = "UrlArtist";
		public static string UrlAudioSource = "UrlAudioSource";
		public static string UrlRadioPage = "UrlRadioPage";
		public static string UrlPayment = "UrlPayment";
		public static string UrlPublisher = "UrlPublisher";
		public static string UrlUser = "UrlUser";
		public static string Private = "Private";
		public static string BeatsPerMinute = "BeatsPerMinute";

		//--------------------------------------------------------------------

	}

	/// <summary>
	/// Standard MIME type strings for common image formats, usable as MetaPicture.MimeType.
	/// </summary>
	public static class MimeType
	{
		public static string Gif = "image/gif";
		public static string Jpeg = "image/jpeg";
		public static string Png = "image/png";
		public static string Tiff = "image/tiff";

	}
}

namespace SolteLin.AVBlocks
{

	/// <summary>
	/// A dictionary from string names to values of any type. It adds no members of its own.
	/// </summary>
	internal class ParameterList : Dictionary<string, object>
	{
	}

}

namespace SolteLin.AVBlocks
{
	/// <summary>
	/// Parameter name strings grouped by area through nested static classes. Like Meta, the fields
	/// are assignable, not readonly.
	/// </summary>
	public static class Param
	{
		public static string ReEncode = "REENCODE_STREAM";

		public static class Video
		{
			public static class FrameRateConverter
			{
				// bool
				public static string Use = "VIDEO_FRAME_RATE_FILTER";
				// bool
				public static string RealTime = "VIDEO_FRAME_RATE_FILTER_REAL_TIME";
			}

			public static class Deinterlacing
			{
				/// <summary>
				/// Key names for deinterlacing settings. Value types for these keys are not noted
				/// here, unlike the frame rate keys above.
				/// </summary>
				public static string Method = "DEINTERLACING_METHOD";
				public static string Threshold = "DEINTERLACING_THRESHOLD";
			}

			public static class Resize
			{
				// uint
				public static string InterpolationMethod = "RESIZE_INTERPOLATION_METHOD";
			}

			public static class Crop
			{
				/// <summary>
				/// Key names for cropping on each of the four edges.
				/// </summary>
				public static string Left = "CROP_LEFT";
				public static string Right = "CROP_RIGHT";
				public static string Top = "CROP_TOP";
				public static string Bottom = "CROP_BOTTOM";
			}

			public static class Pad
			{
				/// <summary>
				/// Key names for padding on each of the four edges, plus a key for the fill color.
				/// </summary>
				public static string Left = "PAD_LEFT";
				public static string Right = "PAD_RIGHT";
				public static string Top = "PAD_TOP";
				public static string Bottom = "PAD_BOTTOM";
				public static string Color = "PAD_COLOR";
			}
		}

		public static class Muxer
		{
			public static class MP4
			{
				/// <summary>
				/// Key names for MP4 muxer fast start, including whether a temporary file is used
				/// and where it goes.
				/// </summary>
				public static string FastStart = "MUXER_MP4_FAST_START";
				public static string FastStartUseTempFile = "MUXER_MP4_FAST_START_USE_TEMP_FILE";
				public static string FastStartTempFileDirectory = "MUXER_MP4_FAST_START_TEMP_FILE_DIRECTORY";
			}
		}

		public static class Demuxer
		{
			public static class Mpeg
			{
				/// <summary>
				/// Key names for picking the program number and packet ID when demuxing MPEG.
				/// </summary>
				public static string ProgramNumber = "DEMUXER_MPEG_PROGRAM_NUMBER";
				public static string PacketId = "DEMUXER_MPEG_PACKET_ID";	
			}
		}

		public static class Decoder
		{
			// Decoder config
			public static string Config = "DECODER_CONFIG";

			// Decoder configs
			public static class Video
			{
				// Internal AVBlocks video decoders specific configs
				public static string ConcealDefects = "DECODER_VIDEO_CONCEAL_DEFECTS";
				// H264 AVB video decoder specific configs
				public static class H264
				{
					public static class VUI
					{
						/// <summary>
						/// Key name for the H264 decoder's maximum frame buffering, nested under
						/// VUI.
						/// </summary>
						public static string MaxDecFrameBuffering = "DECODER_H264_MAX_DEC_FRAME_BUFFERING";
					}
				}
			}
			
		}

		public static class Encoder
		{			
			// Encoder configs
			public static class Audio
			{
				public static class MPEG1
				{
					/// <summary>
					/// Key names for audio encoder settings, grouped by codec.
					/// </summary>
					public static string ForceV1 = "ENCODER_MPEGAUDIO_FORCE_V1";
				}
				public static class Vorbis
				{
					public static string Quality = "ENCODER_VORBIS_QUALITY";
				}

				public static class WMA
				{
					public static string Quality = "ENCODER_WMA_QUALITY";
				}
			}

			public static class Video
			{
				public static class MPEG2
				{
					/// <summary>
					/// Key names for MPEG-2 video encoder settings: GOP size, I/P distance and VBV
					/// buffer size.
					/// </summary>
					public static string GOPSize = "ENCODER_MPEG2VIDEO_GOPSIZE";
					public static string IPDistance = "ENCODER_MPEG2VIDEO_IPDISTANCE";
					public static string VBVBufferSize = "ENCODER_MPEG2VIDEO_VBV_BUFFER_SIZE";
				}
				public static class H264
				{
					/// <summary>
					/// Key names for the H264 encoder, covering profile and level, frame structure,
					/// deblocking, motion estimation, rate control and key frame intervals.
					/// </summary>
					public static string Profile = "ENCODER_H264_PROFILE_IDC";
					public static string EntropyCodingMode = "ENCODER_H264_ENTROPY_CODING_MODE";
					public static string NumBFrames = "ENCODER_H264_NUM_B_FRAMES";
					public static string TreatBFramesAsReference = "ENCODER_H264_TREAT_B_FRAMES_AS_REFERENCE";
					public static string NumRefFrames = "ENCODER_H264_NUM_REF_FRAMES";
					public static string NumSlices = "ENCODER_H264_NUM_SLICES";
					public static string Level = "ENCODER_H264_LEVEL_IDC";
					public static string DeblockingFilter = "ENCODER_H264_DEBLOCKING_FILTER_IDC";
					public static string DeblockingFilterAlpha = "ENCODER_H264_DEBLOCKING_FILTER_ALPHA";
					public static string DeblockingFilterBeta = "ENCODER_H264_DEBLOCKING_FILTER_BETA";
					public static string Transform8x8 = "ENCODER_H264_TRANSFORM8X8";
					public static string DirectPredMode = "ENCODER_H264_DIRECT_PRED_MODE";
					public static string QualitySpeed = "ENCODER_H264_QUALITY_SPEED";
					public static string MERangeSearchX = "ENCODER_H264_ME_RANGE_SEARCH_X";
					public static string MERangeSearchY = "ENCODER_H264_ME_RANGE_SEARCH_Y";
					public static string MESplitMode = "ENCODER_H264_ME_SPLIT_MODE";
					public static string MEMethod = "ENCODER_H264_ME_METHOD";
					public static string PictureCodingType = "ENCODER_H264_PIC_CODING_TYPE";
					public static string RateControlMethod = "ENCODER_H264_RATE_CONTROL_METHOD";
					public static string RateControlQuantI = "ENCODER_H264_RATE_CONTROL_QUANT_I";
					public static string RateControlQuantP = "ENCODER_H264_RATE_CONTROL_QUANT_P";
					public static string RateControlQuantB = "ENCODER_H264_RATE_CONTROL_QUANT_B";
					public static string KeyFrameInterval = "ENCODER_H264_KEY_FRAME_INTERVAL";
					public static string KeyFrameIDRInterval = "ENCODER_H264_KEY_FRAME_IDR_INTERVAL";
					public static string AccessUnitDelimiters = "ENCODER_H264_ACCESS_UNIT_DELIMITERS";
					public static string FixedFramerate = "ENCODER_H264_FIXED_FRAMERATE";
				}
			}
		}
	}

}
