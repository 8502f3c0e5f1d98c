/*
 * Describes one stream slot of a socket: a connection value, a StreamInfo and a parameter list.
 * Each setter throws NotSupportedException once the pin is frozen through IImmutable, and freezing
 * is passed down to the stream info and parameters. ToNative and FromNative convert between this
 * object and a native pin handle. MediaSocket calls them for every pin whenever a socket crosses
 * to or from the native side, and MediaInfo freezes its output sockets, and their pins with them,
 * after filling them.
 */
namespace SolteLin.AVBlocks
{
    using System;

    /// <summary>
    /// Encapsulation of a stream.
    /// </summary>
    public class MediaPin : ICloneable, IImmutable
    {
        #region Public Members

        /// <summary>
        /// Make a copy of media pin.
        /// </summary>
        /// <returns>Clone of MediaPin.</returns>
        /// <exception cref="OutOfMemoryException">Not enough memory.</exception>
        public virtual object Clone()
        {
            // MemberwiseClone copies the frozen flag and every reference field, so the flag is
            // cleared and the reference fields are swapped below.
            MediaPin clone = (MediaPin)MemberwiseClone();
            clone.Immutable = false;

            if (this.streamInfo != null)
            {
                // Without this the clone and the original would share one StreamInfo, and freezing
                // or editing one would change the other; a null stream info stays null.
                clone.streamInfo = (StreamInfo)this.streamInfo.Clone();
            }

            // clone params
            clone.params_ = ParamUtil.CloneParameters(this.params_);

            return clone;
        }

        /// <summary>
        /// Gets or set the connection value of this pin.
        /// </summary>
        public int Connection
        {
            get { return this.connection; }

            set
            {
                if (this.Immutable)
                {
                    throw new NotSupportedException(ErrorMessage.ObjectImmutable);
                }

                this.connection = value;
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="StreamInfo" /> object information describing an audio, video or subtitle stream.
        /// </summary>
        public StreamInfo StreamInfo
        {
            get { return this.streamInfo; }

            set
            {
                if (this.Immutable)
                {
                    throw new NotSupportedException(ErrorMessage.ObjectImmutable);
                }

                this.streamInfo = value;
            }
        }

        /// <summary>
        /// Gets or sets additional parameters.
        /// </summary>
        public ParameterList Params
        {
            get { return params_; }

            set
            {
                if (this.Immutable)
                {
                    throw new NotSupportedException(ErrorMessage.ObjectImmutable);
                }

                params_ = value;
            }
        }

        #endregion

        #region IImmutable Members

        /// <summary>
        /// Gets a <see cref="bool"/> value specifying if this object is immutable.
        /// </summary>
        public bool Immutable { get; private set; }

        /// <summary>
        /// The public setter is private, so only code going through IImmutable can change the flag.
        /// The value, true or false, is pushed to the stream info and parameters before the pin's
        /// own flag is set.
        /// </summary>
        bool IImmutable.Immutable
        {
            get { return this.Immutable; }

            set
            {
                if (this.StreamInfo != null)
                {
                    ((IImmutable)this.StreamInfo).Immutable = value;
                }

                if (this.Params != null)
                {
                    ((IImmutable)this.Params).Immutable = value;
                }

                this.Immutable = value;
            }
        }

        #endregion

        #region Internal Members

        internal IntPtr ToNative()
        {
            // The caller owns the returned handle and must release it, as MediaSocket.ToNative
            // does after adding it to a pin list.
            IntPtr mediaPin = Native.AVBlocksCreateMediaPin();

            Native.MediaPin_setConnection(mediaPin, this.Connection);

            if (this.Params != null)
            {
                IntPtr nativeParams = ParamUtil.ToNativeParamList(this.Params);
                Native.MediaPin_setParams(mediaPin, nativeParams);
                // This method's reference to the temporary list is dropped once the pin has been
                // given it; the stream info below follows the same pattern.
                Native.Reference_release(nativeParams);
            }

            if (this.StreamInfo != null)
            {
                IntPtr nativeStreamInfo = this.StreamInfo.ToNative();
                Native.MediaPin_setStreamInfo(mediaPin, nativeStreamInfo);
                Native.Reference_release(nativeStreamInfo);
            }

            return mediaPin;
        }

        internal static MediaPin FromNative(IntPtr nativePin)
        {
            if (nativePin == IntPtr.Zero)
            {
                return null;
            }

            var pin = new MediaPin();
            pin.CopyFromNative(nativePin);
            return pin;
        }

        internal void CopyFromNative(IntPtr nativePin)
        {
            // These go through the public setters, so on a frozen pin the first assignment throws
            // NotSupportedException and nothing changes; FromNative avoids this by filling a new,
            // unfrozen pin.
            this.Connection = Native.MediaPin_connection(nativePin);
            this.Params = ParamUtil.FromNativeParameterList(Native.MediaPin_params(nativePin));
            this.StreamInfo = StreamInfo.FromNative(Native.MediaPin_streamInfo(nativePin));
        }

        #endregion

        #region Private Fields

        ParameterList params_ = new ParameterList();

        Int32 connection;

        StreamInfo streamInfo;

        #endregion
    }
}
