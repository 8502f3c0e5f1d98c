namespace SolteLin.AVBlocks
{
    using System;
    using System.IO;

    /// <summary>
    /// Encapsulation of a multimedia file that contains possible multiple streams.
    /// On the input side - this refers to an opened multimedia file.
    /// On the output side - this refers to an multimedia file, that may be created.
    /// It contains multiple media pins where stream data is stored.
    /// </summary>
    /// <seealso cref="MediaPin"/>
    public class MediaSocket : ICloneable, IImmutable
    {
        #region Public Members

        /// <summary>
        /// Make a copy of media socket.
        /// </summary>
        /// <returns>Clone of MediaSocket.</returns>
        /// <exception cref="OutOfMemoryException">Not enough memory.</exception>
        public virtual object Clone()
        {
            // The clone starts mutable, with its own params, pins and metadata, so editing it
            // never touches this socket.
            MediaSocket clone = (MediaSocket)MemberwiseClone();
            clone.Immutable = false;

            // clone params
            clone.params_ = ParamUtil.CloneParameters(this.params_);

            // clone pins
            clone.pins = new MediaPinList();

            // Each pin is cloned, and MediaPin.Clone clears Immutable, so the cloned pins are
            // editable even when this socket is frozen.
            foreach (var pin in this.pins)
            {
                clone.pins.Add((MediaPin)pin.Clone());
            }

            if (this.Metadata != null)
            {
                clone.Metadata = (Metadata)this.Metadata.Clone();
            }

            // The Stream object itself is shared, not copied. Reading or seeking through one
            // socket moves the position seen by the other.
            clone.stream = this.stream;
            // The proxy is not shared. The clone builds its own the next time its ToNative runs.
            clone.streamProxy = null;

            return clone;
        }

        /// <summary>
        /// Gets or sets a string with the path of the file.
        /// </summary>
        public String File
        {
            get { return this.filename; }

            set
            {
                if (this.Immutable)
                {
                    throw new NotSupportedException(ErrorMessage.ObjectImmutable);
                }

                this.filename = value;
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="Stream" /> object encapsulating the input .
        /// </summary>
        public System.IO.Stream Stream
        {
            get { return this.stream; }

            set
            {
                if (this.Immutable)
                {
                    throw new NotSupportedException(ErrorMessage.ObjectImmutable);
                }

                this.stream = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="StreamType" /> of the multimedia file.
        /// </summary>
        public StreamType StreamType
        {
            get { return this.streamType; }

            set
            {
                if (this.Immutable)
                {
                    throw new NotSupportedException(ErrorMessage.ObjectImmutable);
                }

                this.streamType = value;
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="StreamSubType" /> object the stream format of a codec encapsulated in this file.
        /// </summary>
        public StreamSubType StreamSubType
        {
            get { return this.streamSubType; }

            set
            {
                if (this.Immutable)
                {
                    throw new NotSupportedException(ErrorMessage.ObjectImmutable);
                }

                this.streamSubType = value;
            }
        }

        /// <summary>
        /// Gets or set optional parameters that can be used to customize generated media file".
        /// </summary>
        public ParameterList Params
        {
            get { return this.params_; }

            set
            {
                if (this.Immutable)
                {
                    throw new NotSupportedException(ErrorMessage.ObjectImmutable);
                }

                this.params_ = value;
            }
        }

        /// <summary>
        /// Gets the list of <see cref="Pins" /> describing the streams in the file.
        /// </summary>
        public MediaPinList Pins { get { return this.pins; } }

        /// <summary>
        /// Gets or sets a position in the stream in seconds.
        /// </summary>
        public Double TimePosition
        {
            get { return this.timePosition; }

            set
            {
                if (this.Immutable)
                {
                    throw new NotSupportedException(ErrorMessage.ObjectImmutable);
                }

                this.timePosition = value;
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="Metadata" /> value storing tags associated with the file.
        /// </summary>
        public Metadata Metadata
        {
            get { return this.metadata; }

            set
            {
                if (this.Immutable)
                {
                    throw new NotSupportedException(ErrorMessage.ObjectImmutable);
                }

                this.metadata = value;
            }
        }

        #endregion

        #region Static Members

        /// <summary>
        /// Generates a socket from MediaInfo.
        /// </summary>
        /// <param name="mediaInfo">Media info.</param>
        /// <returns>The media socket.</returns>
        public static MediaSocket FromMediaInfo(MediaInfo mediaInfo)
        {
            // Returns null for a null argument or when Open fails. A MediaInfo that is not ready
            // gets opened here as a side effect.
            if (mediaInfo == null)
            {
                return null;
            }

            if (!mediaInfo.IsReady && !mediaInfo.Open())
            {
                return null;
            }

            var socket = new MediaSocket();

            // Only the first output is used. With no outputs the result is an empty socket with
            // default type and no file.
            if (mediaInfo.Outputs.Count > 0)
            {
                var sourceSocket = mediaInfo.Outputs[0];

                foreach (MediaPin sourcePin in sourceSocket.Pins)
                {
                    StreamInfo sourceStreamInfo = sourcePin.StreamInfo;

                    // Stream infos are cloned so the new pins do not share objects with the source
                    // socket and can be edited.
                    socket.Pins.Add(new MediaPin { Connection = PinConnection.Auto, StreamInfo = sourceStreamInfo.Clone() as StreamInfo });
                }

                socket.StreamType = sourceSocket.StreamType;
                socket.File = sourceSocket.File;
                // Shares the source's Stream object, with the same position effects as in Clone.
                socket.Stream = sourceSocket.Stream;
                socket.Metadata = sourceSocket.Metadata?.Clone() as Metadata;
            }

            return socket;
        }

        /// <summary>
        /// Gets a builtin preset.
        /// </summary>
        /// <param name="preset">A preset string.</param>
        /// <returns>The media socket, or null if the preset is not known.</returns>
        public static MediaSocket FromPreset(String preset)
        {
            // Returns null when the native call yields no socket for the given preset.
            var nativeMediaSocket = Native.AVBlocksCreateMediaSocketFromPreset(preset);

            if (nativeMediaSocket == IntPtr.Zero)
            {
                return null;
            }

            var mediaSocket = MediaSocket.FromNative(nativeMediaSocket);

            // FromNative copies everything into managed objects, so the native socket is released
            // immediately.
            Native.Reference_release(nativeMediaSocket);

            return mediaSocket;
        }

        #endregion

        #region IImmutable Members

        /// <summary>
        /// Gets a <see cref="bool"/> value specifying if this object is immutable.
        /// </summary>
        public bool Immutable { get; private set; }

        bool IImmutable.Immutable
        {
            get { return this.Immutable; }

            // Freezes or unfreezes metadata, pins and params along with the socket. Pins is never
            // null, because the field is initialised and has no setter; Metadata and Params can be
            // null.
            set
            {
                if (this.Metadata != null)
                {
                    ((IImmutable)this.Metadata).Immutable = value;
                }

                ((IImmutable)this.Pins).Immutable = value;
                if (this.Params != null)
                {
                    ((IImmutable)this.Params).Immutable = value;
                }

                this.Immutable = value;
            }
        }

        #endregion

        #region Internal Members

        /// <summary>
        /// The returned socket carries the reference from AVBlocksCreateMediaSocket. Every child
        /// object built here is released once attached.
        /// </summary>
        internal IntPtr ToNative()
        {
            IntPtr mediaSocket = Native.AVBlocksCreateMediaSocket();

            Native.MediaSocket_setFile(mediaSocket, this.File);

            if (this.stream != null)
            {
                // A new proxy is made on each call. Holding it in a field keeps it, and the
                // callback passed to native code, reachable while this socket lives.
                this.streamProxy = new StreamProxy(this.stream);
                Native.MediaSocket_setStreamCallback(mediaSocket, this.streamProxy.NativeStreamCallback);
            }

            Native.MediaSocket_setStreamType(mediaSocket, this.StreamType);

            Native.MediaSocket_setStreamSubType(mediaSocket, this.StreamSubType);

            if (this.Params != null)
            {
                IntPtr nativeParams = ParamUtil.ToNativeParamList(this.Params);
                Native.MediaSocket_setParams(mediaSocket, nativeParams);
                Native.Reference_release(nativeParams);
            }

            // This list belongs to the native socket, so it is not released here. Each native pin
            // is released after being added.
            IntPtr nativePins = Native.MediaSocket_pins(mediaSocket);

            foreach (var pin in this.Pins)
            {
                var nativePin = pin.ToNative();
                Native.MediaPinList_add(nativePins, nativePin);
                Native.Reference_release(nativePin);
            }

            if (this.Metadata != null)
            {
                IntPtr nativeMetaData = this.Metadata.ToNative();
                Native.MediaSocket_setMetadata(mediaSocket, nativeMetaData);
                Native.Reference_release(nativeMetaData);
            }

            Native.MediaSocket_setTimePosition(mediaSocket, this.TimePosition);

            return mediaSocket;
        }

        /// <summary>
        /// Fills a fresh, mutable socket through its setters and does not release nativeSocket. No
        /// Stream is restored, so a socket built from native data has only File.
        /// </summary>
        internal static MediaSocket FromNative(IntPtr nativeSocket)
        {
            if (nativeSocket == IntPtr.Zero)
            {
                return null;
            }

            var socket = new MediaSocket();

            socket.File = Native.MediaSocket_fileString(nativeSocket);
            socket.StreamType = Native.MediaSocket_streamType(nativeSocket);
            socket.StreamSubType = Native.MediaSocket_streamSubType(nativeSocket);
            socket.Params = ParamUtil.FromNativeParameterList(Native.MediaSocket_params(nativeSocket));

            IntPtr nativePins = Native.MediaSocket_pins(nativeSocket);
            int pinCount = Native.MediaPinList_count(nativePins);

            for (int i = 0; i < pinCount; ++i)
            {
                var mediaPin = MediaPin.FromNative(Native.MediaPinList_at(nativePins, i));

                // A zero entry in the native list produces a null pin in Pins.
                socket.Pins.Add(mediaPin);
            }

            var nativeMetaData = Native.MediaSocket_metadata(nativeSocket);
            socket.Metadata = Metadata.FromNative(nativeMetaData);

            socket.TimePosition = Native.MediaSocket_timePosition(nativeSocket);

            return socket;
        }

        #endregion

        #region Private Fields

        private String filename;
        /// <summary>
        /// Params and Pins start non-null. Only Params can later be set to null.
        /// </summary>
        private ParameterList params_ = new ParameterList();
        private MediaPinList pins = new MediaPinList();
        private System.IO.Stream stream;
        private StreamProxy streamProxy;
        private StreamType streamType;
        private StreamSubType streamSubType;
        private Double timePosition;
        private Metadata metadata;

        #endregion
    }
}
