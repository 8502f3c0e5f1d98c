/*
 * Describes a transcoder input or output endpoint and converts it to and from a native socket. The
 * endpoint holds a file name or a .NET stream, the stream type and subtype, parameters, pins,
 * metadata and a time position. FromMediaInfo builds a socket from a loaded MediaInfo, and
 * FromPreset and FromNative read a native socket back. ToNative produces the native socket that
 * Transcoder adds to its input and output socket lists.
 */
namespace SolteLin.AVBlocks
{
    using System.Collections.Generic;

    public class MediaSocket
    {
        #region properties

        private string filename;
        public string File
        {
            get { return filename; }
            set { filename = value; }
        }

        /// <summary>
        /// Keeps the proxy made in ToNative reachable from managed code while the native socket
        /// holds its NativeStreamCallback. Each ToNative call replaces it with a new proxy.
        /// </summary>
        private StreamProxy streamProxy;
        private System.IO.Stream stream;
        public System.IO.Stream Stream
        {
            get { return stream; }
            set { stream = value; }
        }

        private StreamType streamType;
        public StreamType StreamType
        {
            get { return streamType; }
            set { streamType = value; }
        }

        private StreamSubType streamSubType;
        public StreamSubType StreamSubType
        {
            get { return streamSubType; }
            set { streamSubType = value; }
        }

        private IDictionary<string, object> params_ = new Dictionary<string, object>();
        public IDictionary<string, object> Params
        {
            get { return params_; }
            set { params_ = value; }
        }

        private List<MediaPin> pins = new List<MediaPin>();
        public IList<MediaPin> Pins
        {
            get { return pins; }
        }

        public double TimePosition { get; set; }

        public Metadata Metadata { get; set; }

        #endregion

        #region methods

        /// <summary>
        /// Returns null for a null MediaInfo. Each entry in mediaInfo.Streams becomes one pin with
        /// PinConnection.Auto and the stream's Clone as its stream info. For example, a file with
        /// one audio and one video stream yields two pins, in that order.
        /// </summary>
        public static MediaSocket FromMediaInfo(MediaInfo mediaInfo)
        {
            if (null == mediaInfo)
                return null;

            MediaSocket socket = new MediaSocket();

            //pins
            foreach (StreamInfo stream in mediaInfo.Streams)
            {
                MediaPin pin = new MediaPin();

                pin.Connection = PinConnection.Auto;

                pin.StreamInfo = stream.Clone() as StreamInfo;

                socket.Pins.Add(pin);
            }

            // stream settings
            socket.StreamType = mediaInfo.StreamType;
            // File, Stream and Metadata come from the MediaInfo as the same objects.
            // StreamSubType, Params and TimePosition keep their initial values.
            socket.File = mediaInfo.InputFile;
            socket.Stream = mediaInfo.InputStream;
            socket.Metadata = mediaInfo.Metadata;

            return socket;
        }

        public static MediaSocket FromPreset(string preset)
        {
            // Returns null when the native side creates no socket for the preset name. Otherwise
            // the managed copy is read out and the native socket is released, so the returned
            // object holds no native handle.
            System.IntPtr nativeSocket = Native.AVBlocksCreateMediaSocketFromPreset(preset);
            if (System.IntPtr.Zero == nativeSocket)
                return null;

            MediaSocket socket = FromNative(nativeSocket);
            Native.Reference_release(nativeSocket);

            return socket;
        }

        internal System.IntPtr ToNative()
        {
            System.IntPtr nativeSocket = Native.AVBlocksCreateMediaSocket();

            Native.MediaSocket_setFile(nativeSocket, File);

            // A new StreamProxy is made on every call, so calling ToNative twice leaves only the
            // latest proxy in the field.
            if (stream != null)
            {
                streamProxy = new StreamProxy(stream);
                Native.MediaSocket_setStreamCallback(nativeSocket, streamProxy.NativeStreamCallback);
            }

            Native.MediaSocket_setStreamType(nativeSocket, StreamType);

            Native.MediaSocket_setStreamSubType(nativeSocket, StreamSubType);

            if(null != Params)
            {
                System.IntPtr nativeParams = ParamUtil.ToNativeParamList(Params);
                Native.MediaSocket_setParams(nativeSocket, nativeParams);
                Native.Reference_release(nativeParams);
            }

            //pins
            System.IntPtr nativePins = Native.MediaSocket_pins(nativeSocket);
            // Each pin becomes its own native pin. It is added to the native list, and then this
            // method's reference to it is released.
            foreach (MediaPin pin in Pins)
            {
                System.IntPtr nativePin = pin.ToNative();
                Native.MediaPinList_add(nativePins, nativePin);
                Native.Reference_release(nativePin);
            }

            if (this.Metadata != null)
            {
                System.IntPtr nativeMetadata = this.Metadata.ToNative();
                Native.MediaSocket_setMetadata(nativeSocket, nativeMetadata);
                Native.Reference_release(nativeMetadata);
            }

            Native.MediaSocket_setTimePosition(nativeSocket, TimePosition);

            return nativeSocket;
        }

        /// <summary>
        /// Reads every value back except Stream, which stays null. The native socket is not
        /// released here, so the caller keeps ownership of it.
        /// </summary>
        internal static MediaSocket FromNative(System.IntPtr nativeSocket)
        {
            if (System.IntPtr.Zero == nativeSocket)
                return null;

            MediaSocket socket = new MediaSocket();
            socket.File = Native.MediaSocket_fileString(nativeSocket);
            socket.StreamType = Native.MediaSocket_streamType(nativeSocket);
            socket.StreamSubType = Native.MediaSocket_streamSubType(nativeSocket);

            socket.Params = ParamUtil.FromNativeParameterList(Native.MediaSocket_params(nativeSocket));

            System.IntPtr nativePins = Native.MediaSocket_pins(nativeSocket);
            int nPins = Native.MediaPinList_count(nativePins);
            for (int i = 0; i < nPins; i++)
            {
                System.IntPtr nativePin = Native.MediaPinList_at(nativePins, i);
                MediaPin pin = MediaPin.FromNative(nativePin);
                socket.Pins.Add(pin);
            }

            //metadata
            System.IntPtr nativeMetadata = Native.MediaSocket_metadata(nativeSocket);
            socket.Metadata = Metadata.FromNative(nativeMetadata);
            socket.TimePosition = Native.MediaSocket_timePosition(nativeSocket);

            return socket;
        }
        #endregion
    }
}
