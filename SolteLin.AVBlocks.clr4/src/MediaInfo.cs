namespace SolteLin.AVBlocks
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The MediaInfo component extracts information about various stream types (audio, video, subtitle.)
    /// You can use MediaInfo to retrieve information about audio or video media files, including media and
    /// codec information such as the bit rate, and duration as well as video-specific details such as frame rate,
    /// and the size of the frame.
    /// </summary>
    public class MediaInfo : Block
    {
        #region Disposable

        /// <summary>
        /// Safe to call more than once. The disposed state comes only from _nativeMediaInfo being
        /// zero, so a second call (Dispose, then the finalizer) returns early.
        /// </summary>
        private void DisposeNative()
        {
            if (isDisposed)
            {
                return;
            }

            Native.Reference_release(this._nativeMediaInfo);
            this._nativeMediaInfo = IntPtr.Zero;

            // The sample is released only on the first call, because the early return above skips
            // it once the media info handle is zero.
            DisposeNativeSample();
        }

        /// <summary>
        /// One native sample is created lazily and reused by every push. Close releases it, and the
        /// next push creates a new one.
        /// </summary>
        private void EnsureNativeSample()
        {
            if (this._nativeSample == IntPtr.Zero)
            {
                this._nativeSample = Native.AVBlocksCreateMediaSample();
            }
        }

        private void DisposeNativeSample()
        {
            if (this._nativeSample != IntPtr.Zero)
            {
                Native.Reference_release(this._nativeSample);
                this._nativeSample = IntPtr.Zero;
            }
        }

        #endregion

        #region List of IntPtrs to NativeMediaSocketsList helpers

        // Copies [sockets] to [nativeSockets]
        private static void CopyToNativeSockets(IList<MediaSocket> sockets, IntPtr nativeSockets)
        {
            // The native list is cleared first so that it mirrors [sockets] exactly, with nothing
            // left over from an earlier Open.
            Native.MediaSocketList_clear(nativeSockets);
            foreach (var socket in sockets)
            {
                IntPtr proxySocket = socket.ToNative();
                Native.MediaSocketList_add(nativeSockets, proxySocket);
                // The proxy returned by ToNative is released right after it is added. From here
                // on, the native list is what keeps it alive.
                Native.Reference_release(proxySocket);
            }
        }

        // Copies [nativeSockets] to [sockets] keepoing the streams from [sockets]
        private static void CopyFromNativeSockets(IntPtr nativeSockets, IList<MediaSocket> sockets)
        {
            var nativeSocket_Count = Native.MediaSocketList_count(nativeSockets);

            // When the counts differ, native sockets are appended and none are replaced. This is
            // only a clean copy when [sockets] starts empty; a non-empty list with a different
            // count keeps its old entries as well.
            if (nativeSocket_Count != sockets.Count)
            {
                // basically this means that we are initializing [sockets]
                for (int i=0; i<nativeSocket_Count; i++)
                {
                    IntPtr nativeSocket = Native.MediaSocketList_at(nativeSockets, i);
                    sockets.Add(MediaSocket.FromNative(nativeSocket));
                }
            }
            else
            {
                // we copy from native into our list of sockets. We don't want to lose 
                // the value of Socket.Stream. FromNative does not know anything about it
                // we deal with this by shuffling the Stream from our sockets into the new sockets
                for (int i = 0; i < nativeSocket_Count; i++)
                {
                    // Sockets are paired by index, so this relies on the native order matching the
                    // managed order.
                    MediaSocket socket = MediaSocket.FromNative(Native.MediaSocketList_at(nativeSockets, i));
                    socket.Stream = sockets[i].Stream;
                    sockets[i] = socket;
                }
            }
        }

        #endregion

        #region Destructor

        /// <summary>
        /// Releases the resources used by the <see cref="MediaInfo" /> instance.
        /// </summary>
        public override void Dispose()
        {
            // Native handles are released before finalization is suppressed, so the finalizer
            // never runs a second release.
            DisposeNative();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Finalizes the <see cref="MediaInfo" /> instance.
        /// </summary>
        ~MediaInfo()
        {
            // The finalizer touches only native handles, through DisposeNative.
            DisposeNative();
        }

        #endregion

        #region Construction

        /// <summary>
        /// Creates a new instance of the <see cref="MediaInfo" /> class.
        /// </summary>
        public MediaInfo()
        {
            // The native object must exist before CopyFromNativeMediaInfo, which reads its inputs
            // and outputs.
            _nativeMediaInfo = Native.AVBlocksCreateMediaInfo();
            this.CopyFromNativeMediaInfo();
        }
        #endregion

        #region Properties

        /// <summary>
        /// There is no separate flag: the object counts as disposed exactly when the native handle
        /// is zero.
        /// </summary>
        private bool isDisposed
        {
            get
            {
                if (IntPtr.Zero == this._nativeMediaInfo)
                {
                    return true;
                }

                return false;
            }
        }

        private void CheckDisposed()
        {
            if (this.isDisposed)
            {
                throw new ObjectDisposedException(null);
            }
        }

        /// <summary>
        /// Gets the <see cref="StreamInfo" /> objects describing the streams in the input data
        /// </summary>
        [Obsolete ("Please use MediaInfo.Outputs instead.")]
        public IList<StreamInfo> Streams
        {
            get
            {
                this.CheckDisposed();
                // AsReadOnly wraps the live list. A view returned earlier therefore shows the
                // entries that Open or a push rebuilds later.
                return this._streamsDeprecated.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets or sets the path the the input multimedia file.
        /// </summary>
        [Obsolete ("Please use MediaInfo.Inputs instead.")]
        public String InputFile
        {
            get
            {
                this.CheckDisposed();
                
                if (_inputs.Count > 0)
                {
                    return _inputs[0].File;
                }

                return null;
            }

            set
            {
                this.CheckDisposed();

                // When there are no inputs, the value is silently dropped.
                if (_inputs.Count > 0)
                {
                    _inputs[0].File = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the input multimedia stream.
        /// </summary>
        [Obsolete("Please use MediaInfo.Inputs instead.")]
        public System.IO.Stream InputStream
        {
            get
            {
                this.CheckDisposed();

                if (_inputs.Count > 0)
                {
                    return _inputs[0].Stream;
                }
                
                return null;
            }

            set
            {
                this.CheckDisposed();

                if (_inputs.Count > 0)
                {
                    _inputs[0].Stream = value;
                }
            }
        }

        /// <summary>
        /// Gets a <see cref="StreamType" /> object which is the type of the stream of the first output
        /// or, if there is none, of the first input.
        /// </summary>
        [Obsolete("Please use MediaInfo.Inputs instead.")]
        public StreamType StreamType
        {
            get
            {
                this.CheckDisposed();
                // The getter prefers outputs, but the setter writes only the first input. After a
                // successful Open, a value set here may not read back.
                if(_outputs.Count > 0)
                {
                    return _outputs[0].StreamType;
                    
                }
                else if (_inputs.Count > 0)
                {
                    return _inputs[0].StreamType;
                }

                return SolteLin.AVBlocks.StreamType.Unknown;
            }
            set
            {
                this.CheckDisposed();
                if (_inputs.Count > 0)
                {
                    _inputs[0].StreamType = value;
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="StreamSubType" /> of the first output or, if there is none, of the first input.
        /// </summary>
        [Obsolete("Please use MediaInfo.Outputs instead.")]
        public StreamSubType StreamSubType
        {
            get
            {
                this.CheckDisposed();
                if (_outputs.Count > 0)
                {
                    return _outputs[0].StreamSubType;
                }
                else if (_inputs.Count > 0)
                {
                    return _inputs[0].StreamSubType;
                }

                return SolteLin.AVBlocks.StreamSubType.Unknown;
            }
        }

        /// <summary>
        /// Gets the metadata attached to this file.
        /// </summary>
        [Obsolete("Please use MediaInfo.Outputs instead.")]
        public Metadata Metadata
        {
            get
            {
                this.CheckDisposed();
                return this._metadataDeprecated;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Analyzes the input multimedia file, and retrieves the information about the codecs used and the parameters of these codecs.
        /// </summary>
        /// <remarks>
        /// Note: this method is obsolete, please use <see cref="MediaInfo.Open">MediaInfo.Open</see>
        /// </remarks>
        /// <returns>True if successful; else false.</returns>
        [Obsolete("Please use MediaInfo.Open instead.")]
        public bool Load()
        {
            return this.Open();
        }

        // Copies properties from the native media info to this class
        private void CopyFromNativeMediaInfo()
        {
            // A fresh list is built each time, because the previous one is marked immutable at the
            // end of this method. Callers holding the old list keep the old data.
            _outputs = new MediaSocketList();
            IntPtr nativeInputs = Native.MediaInfo_inputs(_nativeMediaInfo);
            IntPtr nativeOutputs = Native.MediaInfo_outputs(_nativeMediaInfo);

            // _inputs is kept. When the count matches, each entry is replaced by its native copy
            // but keeps its Stream.
            CopyFromNativeSockets(nativeInputs, _inputs);
            CopyFromNativeSockets(nativeOutputs, _outputs);

            // copy the first input's socket Stream to the first output's socket Stream
            if (_inputs.Count > 0 && _outputs.Count > 0)
            {
                _outputs[0].Stream = _inputs[0].Stream;
            }

            // This must run after _outputs is filled, since the deprecated properties are built
            // from it.
            CloneInfoIntoDeprecatedProps();

            // outputs are initialized by native call, and are immutable.
            ((IImmutable)_outputs).Immutable = true;
        }

        private void ClearDeprecatedProps()
        {
            _streamsDeprecated.Clear();
            _metadataDeprecated = null;
        }

        private void CloneInfoIntoDeprecatedProps()
        {
            ClearDeprecatedProps();

            foreach (var output in _outputs)
            {
                foreach (var pin in output.Pins)
                {
                    // Cloned, so the deprecated list holds one independent StreamInfo per pin,
                    // over all outputs in order.
                    _streamsDeprecated.Add((StreamInfo)pin.StreamInfo.Clone());
                }
            }

            if (_outputs != null && _outputs.Count > 0 && _outputs[0].Metadata != null)
            {
                _metadataDeprecated = _outputs[0].Metadata.Clone() as Metadata;
            }
        }

        private List<StreamInfo> _streamsDeprecated = new List<StreamInfo>();
        private Metadata _metadataDeprecated;

        /// <summary>
        /// Gets a <see cref="ErrorInfo" /> object that describes last error. Read-Only.
        /// </summary>
        public override ErrorInfo Error
        {
            get
            {
                this.CheckDisposed();

                IntPtr nativeError = Native.MediaInfo_error(this._nativeMediaInfo);
                // The same ErrorInfo instance is refreshed and returned on every read, so a
                // reference kept from an earlier read changes too.
                this._errorInfo.CopyFromNative(nativeError);
                return this._errorInfo;
            }
        }

        /// <summary>
        /// Analyzes the input multimedia file, and retrieves the information about the codecs
        /// used and the parameters of these codecs.
        /// </summary>
        public override bool Open()
        {
            this.CheckDisposed();

            // Cleared before opening, so after a failed Open, Streams is empty and Metadata is
            // null.
            this.ClearDeprecatedProps();

            IntPtr nativeInputs = Native.MediaInfo_inputs(this._nativeMediaInfo);
            // Edits to Inputs reach the native side only here, just before open.
            CopyToNativeSockets(_inputs, nativeInputs);

            bool ret = Native.MediaInfo_open(this._nativeMediaInfo);

            // On failure, Inputs and Outputs keep their previous contents.
            if (ret)
            {
                this.CopyFromNativeMediaInfo();
            }

            return ret;
        }

        /// <summary>
        /// Pushes <paramref name="inputSample"/> into the specified <paramref name="inputIndex"/>.
        /// </summary>
        /// <param name="inputIndex">Input index.</param>
        /// <param name="inputSample">Compressed samples.</param>
        /// <returns>True if the sample was accepted. False otherwise.</returns>
        public override bool Push(int inputIndex, MediaSample inputSample)
        {
            this.CheckDisposed();

            bool result;

            if (inputSample != null)
            {
                this.EnsureNativeSample();

                // Properties are copied on every push because the native sample is shared across
                // pushes.
                inputSample.CopyPropsToNative(this._nativeSample);

                // A default handle reports IsAllocated false, so Free below runs only when a
                // buffer was pinned.
                GCHandle hMem = new GCHandle();

                if (inputSample.Buffer != null && inputSample.Buffer.DataSize > 0)
                {
                    IntPtr nativeBuffer = Native.AVBlocksCreateMediaBuffer(0);
                    // The array is pinned so its address stays fixed for the native push. It is
                    // unpinned right after MediaInfo_push returns.
                    hMem = GCHandle.Alloc(inputSample.Buffer.Start, GCHandleType.Pinned);
                    // The address starts at DataOffset, so the native side sees only the DataSize
                    // bytes from there on.
                    IntPtr unmanagedAddr = Marshal.UnsafeAddrOfPinnedArrayElement(inputSample.Buffer.Start, inputSample.Buffer.DataOffset);
                    Native.MediaBuffer_attach(nativeBuffer, unmanagedAddr, inputSample.Buffer.DataSize, true);
                    Native.MediaSample_setBuffer(this._nativeSample, nativeBuffer);
                    // Our reference is dropped once the buffer is set on the sample.
                    Native.Reference_release(nativeBuffer);
                }

                result = Native.MediaInfo_push(this._nativeMediaInfo, inputIndex, this._nativeSample);

                if (hMem.IsAllocated)
                {
                    hMem.Free();
                }

                if (inputSample.Buffer != null)
                {
                    // The managed buffer is reset to empty whether or not the push was accepted.
                    inputSample.Buffer.SetData(0, 0);
                }
            }
            else
            {
                result = Native.MediaInfo_push(this._nativeMediaInfo, inputIndex, IntPtr.Zero);
            }

            // Outputs are filled once, while pushing, the first time the native side reports
            // ready. After that they are not rebuilt on later pushes.
            if (_outputs.Count == 0 && IsReady)
            {
                CopyFromNativeMediaInfo();
            }

            return result;
        }

        /// <summary>
        /// Pushes <paramref name="inputSample"/> held in an unmanaged buffer into the specified <paramref name="inputIndex"/>.
        /// </summary>
        /// <param name="inputIndex">Input index.</param>
        /// <param name="inputSample">Compressed samples.</param>
        /// <returns>True if the sample was accepted. False otherwise.</returns>
        public override bool PushUnmanaged(int inputIndex, MediaSample inputSample)
        {
            this.CheckDisposed();

            bool result;

            if (inputSample != null)
            {
                this.EnsureNativeSample();

                inputSample.CopyPropsToNative(this._nativeSample);

                if (inputSample.UnmanagedBuffer != null && inputSample.UnmanagedBuffer.DataSize > 0)
                {
                    // The unmanaged buffer's native reference is handed over directly, with no
                    // copy and no pinning.
                    IntPtr reference = inputSample.UnmanagedBuffer.NativeRef;
                    Native.MediaSample_setBuffer(this._nativeSample, reference);
                }

                result = Native.MediaInfo_push(this._nativeMediaInfo, inputIndex, this._nativeSample);

                if (inputSample.UnmanagedBuffer != null)
                {
                    // Cleared whether or not the push was accepted.
                    inputSample.UnmanagedBuffer.Clear();
                }
            }
            else
            {
                result = Native.MediaInfo_push(this._nativeMediaInfo, inputIndex, System.IntPtr.Zero);
            }

            if (_outputs.Count == 0 && IsReady)
            {
                CopyFromNativeMediaInfo();
            }

            return result;
        }

        /// <summary>
        /// Pull is not supported by MediaInfo; always returns false.
        /// </summary>
        /// <param name="outputIndex">Index of the output socket.</param>
        /// <param name="outputSample">Not used.</param>
        public override bool Pull(out int outputIndex, MediaSample outputSample)
        {
            this.CheckDisposed();
            
            // The native pull is made with no sample only so that outputIndex gets a value; the
            // result is always false.
            Native.MediaInfo_pull(this._nativeMediaInfo, out outputIndex, IntPtr.Zero);

            return false;
        }

        /// <summary>
        /// Pull is not supported by MediaInfo; always returns false.
        /// </summary>
        /// <param name="outputIndex">Index of the output socket.</param>
        /// <param name="outputSample">Not used.</param>
        public override bool PullUnmanaged(out int outputIndex, MediaSample outputSample)
        {
            this.CheckDisposed();

            Native.MediaInfo_pull(this._nativeMediaInfo, out outputIndex, IntPtr.Zero);

            return false;
        }

        /// <summary>
        /// Closes this object and releases the native sample.
        /// </summary>
        public override void Close()
        {
            this.CheckDisposed();

            // Only the sample is released here. The media info handle stays valid until Dispose,
            // so the object can be opened again.
            Native.MediaInfo_close(this._nativeMediaInfo);

            this.DisposeNativeSample();
        }

        /// <summary>
        /// Flush this object.
        /// </summary>
        /// <returns>True is successful; else false.</returns>
        public override bool Flush()
        {
            this.CheckDisposed();

            return Native.MediaInfo_flush(this._nativeMediaInfo);
        }

        /// <summary>
        /// Tells the object that input data has reached the end.
        /// </summary>
        /// <param name="inputIndex">Index of the input socket.</param>
        /// <returns>True if successful; else false.</returns>
        public override bool EndOfStream(int inputIndex)
        {
            this.CheckDisposed();

            return Native.MediaInfo_endOfStream(_nativeMediaInfo, inputIndex);
        }

        /// <summary>
        /// Gets a <see cref="bool"/> value specifying whether this object is ready.
        /// </summary>
        public bool IsReady
        {
            get
            {
                this.CheckDisposed();
                return Native.MediaInfo_isReady(_nativeMediaInfo);
            }
        }

        /// <summary>
        /// Gets the input sockets.
        /// </summary>
        public override MediaSocketList Inputs
        {
            get
            {
                this.CheckDisposed();
                return this._inputs;
            }
        }

        /// <summary>
        /// Gets the output sockets.
        /// </summary>
        public override MediaSocketList Outputs
        {
            get
            {
                this.CheckDisposed();
                return this._outputs;
            }
        }

        #endregion

        #region Private fields

        IntPtr _nativeMediaInfo;
        IntPtr _nativeSample;

        ErrorInfo _errorInfo = new ErrorInfo();

        MediaSocketList _inputs = new MediaSocketList();
        MediaSocketList _outputs = new MediaSocketList();

        #endregion
    }
}
