/*
 * Describes one pin of a media socket: a connection setting, an optional stream info and a
 * name-to-value parameter map. These values are converted to and from native pin handles. ToNative
 * builds a new native pin and releases each nested native object right after setting it on the
 * pin. FromNative and CopyFromNative read the same three values back.
 */
namespace SolteLin.AVBlocks
{
    using System.Collections.Generic;

    public class MediaPin
    {
        #region properties

        private int connection;
        public int Connection
        {
            get { return connection; }
            set { connection = value; }
        }

        private StreamInfo streamInfo;
        public StreamInfo StreamInfo
        {
            get { return streamInfo; }
            set { streamInfo = value; }
        }

        private IDictionary<string, object> params_ = new Dictionary<string, object> ();
        public IDictionary <string, object> Params
        {
            get { return params_; }
            set { params_ = value; }
        }

        #endregion


        #region methods

        /// <summary>
        /// Returns a new native pin that the caller must release. MediaSocket.ToNative does this
        /// after adding the pin to its pin list.
        /// </summary>
        internal System.IntPtr ToNative()
        {
            System.IntPtr nativePin = Native.AVBlocksCreateMediaPin();
            Native.MediaPin_setConnection(nativePin, Connection);
            if(null != Params)
            {
                System.IntPtr nativeParams = ParamUtil.ToNativeParamList(Params);
                Native.MediaPin_setParams(nativePin, nativeParams);
                Native.Reference_release(nativeParams);
            }

            if (null != this.StreamInfo)
            {
                System.IntPtr nativeStreamInfo = this.StreamInfo.ToNative();
                Native.MediaPin_setStreamInfo(nativePin, nativeStreamInfo);
                Native.Reference_release(nativeStreamInfo);
            }

            return nativePin;
        }

        internal static MediaPin FromNative(System.IntPtr nativePin)
        {
            if (System.IntPtr.Zero == nativePin)
                return null;

            MediaPin pin = new MediaPin();
            pin.CopyFromNative(nativePin);
            return pin;
        }

        internal void CopyFromNative(System.IntPtr nativePin)
        {
            Connection = Native.MediaPin_connection(nativePin);

            // Params is replaced, not merged. It becomes null when the native pin has no parameter
            // list, because FromNativeParameterList returns null for a zero handle.
            Params = ParamUtil.FromNativeParameterList(Native.MediaPin_params(nativePin));

            this.StreamInfo = AVBlocks.StreamInfo.FromNative(Native.MediaPin_streamInfo(nativePin));
        }
        #endregion
    }
}
