namespace SolteLin.AVBlocks
{
    using System;
    using System.Runtime.InteropServices;

        public class MediaInfo : IDisposable
    {
        #region members

        IntPtr nativeMediaInfo = IntPtr.Zero;
        IntPtr nativeBuffer = IntPtr.Zero;
        System.Collections.Generic.List<StreamInfo> streams = new System.Collections.Generic.List<StreamInfo>();

        private string inputFile;
        private StreamProxy streamProxy;
        private System.IO.Stream inputStream;
        private Metadata metadata;

        private ErrorInfo errorInfo = new ErrorInfo();

        #endregion

		#region cleanup

        /// <summary>
        /// Disposal state comes from nativeMediaInfo alone. A failed native create in the
        /// constructor therefore leaves an instance on which every checked member throws
        /// ObjectDisposedException.
        /// </summary>
        bool isDisposed
        {
            get { return IntPtr.Zero == nativeMediaInfo; }
        }

        void CheckDisposed()
        {
            if (isDisposed)
                throw new ObjectDisposedException(null);
        }

        private void DisposeNative()
        {
            // Once nativeMediaInfo is zero, later calls return here. A second Dispose, or the
            // finalizer after Dispose, releases nothing twice.
            if (isDisposed)
                return;

            if (IntPtr.Zero != nativeMediaInfo)
            {
                Native.Reference_release(nativeMediaInfo);
                nativeMediaInfo = IntPtr.Zero;
            }

            if (IntPtr.Zero != nativeBuffer)
            {
                Native.Reference_release(nativeBuffer);
                nativeBuffer = IntPtr.Zero;
            }
        }

        public void Dispose()
        {
            DisposeNative();
            // Everything the finalizer would release has already been released above.
            GC.SuppressFinalize(this);
        }

        ~MediaInfo()
        {
            DisposeNative();
        }

        #endregion

        #region ctor

        public MediaInfo()
        {
            nativeMediaInfo = Native.AVBlocksCreateMediaInfo();
        }

        #endregion

        #region properties

        /// <summary>
        /// Exposes the media info streams as read-only collection of <see cref="StreamInfo"/>
        /// </summary>
        public System.Collections.Generic.IList<StreamInfo> Streams
        {
            // The read-only wrapper shares the list instead of copying it. A reference taken
            // earlier still sees the streams that Load or Push fill in later.
            get { return streams.AsReadOnly(); }
        }

        /// <summary>
        /// Reads media from this input file.
        /// If you have to set both <see cref="MediaInfo.InputFile"/> and <see cref="MediaInfo.InputStream"/>, set <see cref="MediaInfo.InputFile"/> first.
        /// </summary>
        public String InputFile
        {
            get { return inputFile; }
            set { inputFile = value; }
        }

        /// <summary>
        /// Reads media from this input stream.
        /// If you have to set both <see cref="MediaInfo.InputFile"/> and <see cref="MediaInfo.InputStream"/>, set <see cref="MediaInfo.InputFile"/> first.
        /// </summary>
        public System.IO.Stream InputStream
        {
            get { return inputStream; }
            set { inputStream = value; }
        }

        [Obsolete("Please use MediaInfo.StreamType instead.")]
        public StreamType InputType
        {
            get { return StreamType; }
            set { StreamType = value; }
        }

        /// <summary>
        /// Selects which streams to open. The default option is StreamType.File.
        /// </summary>
        public StreamType StreamType
        {
            get
            {
                CheckDisposed();
                return Native.MediaInfo_streamType(nativeMediaInfo);
            }

            set
            {
                CheckDisposed();
                Native.MediaInfo_setStreamType(nativeMediaInfo, value);
            }
        }

        /// <summary>
        /// Gets the subtype of streams in this media info. For container media formats this value is always StreamType.Container.
        /// </summary>
        public StreamSubType StreamSubType
        {
            get
            {
                CheckDisposed();
                return Native.MediaInfo_streamSubType(nativeMediaInfo);
            }
        }

        /// <summary>
        /// Contains the most basic information about media file and its content.
        /// </summary>
        public Metadata Metadata
        {
            get { return metadata; }
            internal set { metadata = value; }
        }

        #endregion

        #region methods

        /// <summary>
        /// Loads media info fields. The method must be called only once per instance.
        /// </summary>
        public bool Load()
        {
            CheckDisposed();

            if (inputFile != null)
                Native.MediaInfo_setInputFile(nativeMediaInfo, inputFile);

            if (inputStream != null)
            {
                // The proxy is kept in a field so it stays reachable for as long as the native
                // side may call back through it.
                streamProxy = new StreamProxy(inputStream);
                Native.MediaInfo_setStreamCallback(nativeMediaInfo, streamProxy.NativeStreamCallback);
            }

            // On failure the streams and metadata from any earlier successful load stay as they
            // were.
            bool result = Native.MediaInfo_load(nativeMediaInfo);
            if (result)
                CopyFromNativeMediaInfo();

            return result;
        }

        /// <summary>
        /// Gets media info data by executing media_info_streams and media_info_metadata on internal native MediaInfo instance.
        /// </summary>
        private void CopyFromNativeMediaInfo()
        {
            //streams
            streams.Clear();

            IntPtr nativeStreams = Native.MediaInfo_streams(nativeMediaInfo);
            int nStreams = Native.StreamInfoEnum_count(nativeStreams);

            for (int i = 0; i < nStreams; i++)
            {
                IntPtr nativestream = Native.StreamInfoEnum_at(nativeStreams, i);
                MediaType mediatype = Native.StreamInfo_mediaType(nativestream);

                if (MediaType.Audio == mediatype)
                {
                    AudioStreamInfo audioinfo = new AudioStreamInfo();
                    audioinfo.CopyFromNative(nativestream);
                    streams.Add(audioinfo);
                }
                else if (MediaType.Video == mediatype)
                {
                    VideoStreamInfo videoinfo = new VideoStreamInfo();
                    videoinfo.CopyFromNative(nativestream);
                    streams.Add(videoinfo);
                }
                else
                {
                    // Any media type other than Audio or Video, Data included, is wrapped as a
                    // plain StreamInfo.
                    StreamInfo streaminfo = new StreamInfo();
                    streaminfo.CopyFromNative(nativestream);
                    streams.Add(streaminfo);
                }
            }

            //metadata
            IntPtr nativeMetadata = Native.MediaInfo_metadata(nativeMediaInfo);
            metadata = Metadata.FromNative(nativeMetadata);
        }

        /// <summary>
        /// Provides access to last error information
        /// </summary>
        public ErrorInfo Error
        {
            get
            {
                CheckDisposed();

                IntPtr nativeErrorInfo = Native.MediaInfo_error(nativeMediaInfo);
                // The same ErrorInfo instance is overwritten on every read. A reference kept by a
                // caller changes with each later read.
                errorInfo.CopyFromNative(nativeErrorInfo);

                return errorInfo;
            }
        }

        /// <summary>
        /// Used with ByteStream as input. Pushes the next portion of media data to AVBlocks for processing.
        /// </summary>
        /// <param name="inputBuffer">
        /// Buffer with media data.
        /// AVBlocks will open the media info only when sufficient input bytes are processed.
        /// Set to null to indicate end-of-stream.
        /// </param>
        /// <returns>true if method succeeded, otherwise false.</returns>
        /// <remarks>
        /// Required by <see cref="StreamType.Bytes"/>, otherwise ignored.
        /// </remarks>
        public bool Push(MediaBuffer inputBuffer)
        {
            CheckDisposed();

            bool result;

            if (inputBuffer != null)
            {
                // Created on the first push and reused by later pushes; DisposeNative releases it.
                if (IntPtr.Zero == nativeBuffer)
                    nativeBuffer = Native.AVBlocksCreateMediaBuffer(0);

                //pin input's internal buffer and wrap it with a native media buffer
                GCHandle handlepin = GCHandle.Alloc(inputBuffer.Bytes, GCHandleType.Pinned);
                // Points at the first unread byte. With DataOffset 100 and DataSize 400, the
                // native side sees array elements 100 to 499.
                IntPtr ptrbuffer = Marshal.UnsafeAddrOfPinnedArrayElement(inputBuffer.Bytes, inputBuffer.DataOffset);
                Native.MediaBuffer_attach(nativeBuffer, ptrbuffer, inputBuffer.DataSize, true);

                result = Native.MediaInfo_push(nativeMediaInfo, nativeBuffer);

                // Freed only after MediaInfo_push returns, because until then the native buffer
                // points directly into the pinned array.
                handlepin.Free();
                // The input is marked fully consumed after every push, whether or not the push
                // succeeded.
                inputBuffer.SetData(0, 0);

                //MediaInfo_streams can be called inside pull calls
                if (streams.Count == 0 && IsReady)
                    CopyFromNativeMediaInfo();
            }
            else
                result = Native.MediaInfo_push(nativeMediaInfo, IntPtr.Zero);

            return result;
        }

        /// <summary>
        /// Gets a value indicating whether if the media_info_load call is finished.
        /// </summary>
        public bool IsReady
        {
            get
            {
                CheckDisposed();
                return Native.MediaInfo_isReady(nativeMediaInfo);
            }
        }

        #endregion
    }
}
