namespace SolteLin.AVBlocks
{
    using System;
    using System.Runtime.InteropServices;
    using System.Collections.Generic;

    #region Transcoder callback event args

    public class TranscoderProgressEventArgs : EventArgs
    {
        double currentTime;
        double totalTime;

        internal TranscoderProgressEventArgs(double currentTime, double totalTime)
        {
            this.currentTime = currentTime;
            this.totalTime = totalTime;
        }

        public double CurrentTime
        {
            get { return this.currentTime; }
            internal set { this.currentTime = value; }
        }

        public double TotalTime
        {
            get { return this.totalTime; }
            internal set { this.totalTime = value; }
        }
    }

    public class TranscoderStatusEventArgs : EventArgs
    {
        TranscoderStatus status;

        internal TranscoderStatusEventArgs(TranscoderStatus status)
        {
            this.status = status;
        }

        public TranscoderStatus Status
        {
            get { return this.status; }
            internal set { this.status = value; }
        }
    }

    public class TranscoderContinueEventArgs : EventArgs
    {
        /// <summary>
        /// Continue defaults to true, so a handler that does not set it lets transcoding go on.
        /// </summary>
        private bool continueTranscoding = true;
        private double currentTime;

        internal TranscoderContinueEventArgs(double currentTime)
        {
            this.currentTime = currentTime;
        }

        public double CurrentTime
        {
            get { return this.currentTime; }
            internal set { this.currentTime = value; }
        }

        public bool Continue
        {
            get { return this.continueTranscoding; }
            set { this.continueTranscoding = value; }
        }
    }

    #endregion

    public class Transcoder : IDisposable
    {
        #region native transcoder

        IntPtr nativeRef = IntPtr.Zero;

        /// <summary>
        /// One native sample is created on first use and shared by every Push and Pull. It is
        /// released by Close and Dispose, and recreated by the next call that needs it.
        /// </summary>
        IntPtr nativeSample = IntPtr.Zero;
        void EnsureNativeSample()
        {
            if (nativeSample == IntPtr.Zero)
                this.nativeSample = Native.AVBlocksCreateMediaSample();
        }

        void DisposeNativeSample()
        {
            if (nativeSample != IntPtr.Zero)
            {
                Native.Reference_release(nativeSample);
                nativeSample = IntPtr.Zero;
            }
        }

        #endregion

        #region members

        private List<MediaSocket> inputs = new List<MediaSocket>();
        private List<MediaSocket> outputs = new List<MediaSocket>();

        /// <summary>
        /// These delegate fields keep the callbacks reachable while native code holds function
        /// pointers to them. A delegate held only by a local would be collected, and the native
        /// side would then call freed memory.
        /// </summary>
        private Native.TranscoderProgressCallback nativeProgressCallback;
        private Native.TranscoderContinueCallback nativeContinueCallback;
        private Native.TranscoderStatusCallback nativeStatusCallback;

        private ErrorInfo errorInfo = new ErrorInfo();

        #endregion

        #region constructor and native cleanup

        public Transcoder()
        {
            // The callbacks are registered with a zero callback parameter. The handlers ignore it
            // and dispatch through this instance.
            this.nativeRef = Native.AVBlocksCreateTranscoder();

            this.nativeProgressCallback = new Native.TranscoderProgressCallback(OnNativeProgress);
            Native.Transcoder_setProgressCallback(nativeRef, this.nativeProgressCallback, IntPtr.Zero);

            this.nativeContinueCallback = new Native.TranscoderContinueCallback(OnNativeContinue);
            Native.Transcoder_setContinueCallback(nativeRef, this.nativeContinueCallback, IntPtr.Zero);

            this.nativeStatusCallback = new Native.TranscoderStatusCallback(OnNativeStatus);
            Native.Transcoder_setStatusCallback(nativeRef, this.nativeStatusCallback, IntPtr.Zero);
        }

        /// <summary>
        /// A zero native reference is the only disposed marker. Every public member checks it
        /// through CheckDisposed.
        /// </summary>
        bool isDisposed
        {
            get { return IntPtr.Zero == nativeRef; }
        }

        void CheckDisposed()
        {
            if (isDisposed)
                throw new ObjectDisposedException(null);
        }

        #endregion

        #region native cleanup

        /// <summary>
        /// Safe to call more than once. The zero check makes the second call from Dispose or the
        /// finalizer do nothing.
        /// </summary>
        private void DisposeNative()
        {
            if (isDisposed)
                return;

            // The native reference is released before the delegates are dropped. The callbacks
            // therefore stay reachable for as long as the native transcoder is held.
            Native.Reference_release(nativeRef);
            nativeRef = IntPtr.Zero;

            nativeProgressCallback = null;
            nativeContinueCallback = null;
            nativeStatusCallback = null;

            DisposeNativeSample();
        }

        public void Dispose()
        {
            DisposeNative();
            // The native resources are already released here, so the finalizer is suppressed to
            // avoid a second pass.
            GC.SuppressFinalize(this);
        }

        ~Transcoder()
        {
            DisposeNative();
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets the input socket pins
        /// </summary>
        public IList<MediaSocket> Inputs
        {
            get
            {
                this.CheckDisposed();
                // This is the live list, not a copy. Changes take effect at the next Open.
                return inputs;
            }
        }

        /// <summary>
        /// Gets the output socket pins.
        /// </summary>
        public IList<MediaSocket> Outputs
        {
            get
            {
                this.CheckDisposed();
                return outputs;
            }
        }

        /// <summary>
        /// Gets or sets value whether if the intermediate filters needed to connect pins are inserted automatically
        /// </summary>
        public bool AutoConnect
        {
            get
            {
                this.CheckDisposed();
                return Native.Transcoder_autoConnect(this.nativeRef);
            }
            set
            {
                this.CheckDisposed();
                Native.Transcoder_setAutoConnect(this.nativeRef, value);
            }
        }

        /// <summary>
        /// Controls whether to open the transcoder in demo mode
        /// </summary>
        public bool AllowDemoMode
        {
            get
            {
                this.CheckDisposed();
                return Native.Transcoder_allowDemoMode(this.nativeRef);
            }
            set
            {
                this.CheckDisposed();
                Native.Transcoder_setAllowDemoMode(this.nativeRef, value);
            }
        }

        #endregion

        #region methods

        private void CopyToNativeSockets(IList<MediaSocket> sockets, IntPtr nativeSockets)
        {
            // The native list is cleared first so that calling Open again replaces the sockets
            // instead of appending to them.
            Native.MediaSocketList_clear(nativeSockets);
            foreach (MediaSocket socket in sockets)
            {
                IntPtr nativeSocket = socket.ToNative();
                Native.MediaSocketList_add(nativeSockets, nativeSocket);
                // The reference returned by ToNative is released once it has been added, one
                // release per socket.
                Native.Reference_release(nativeSocket);
            }
        }

        /// <summary>
        /// Native sockets are matched to managed sockets by index. The native list was filled from
        /// the same managed list, so sockets[i] corresponds to native socket i.
        /// </summary>
        private void CopyFromNativeSockets(IntPtr nativeSockets, IList<MediaSocket> sockets)
        {
            int nsockets = Native.MediaSocketList_count(nativeSockets);
            for (int i = 0; i < nsockets; i++)
            {
                IntPtr nativeSocket = Native.MediaSocketList_at(nativeSockets, i);

                IntPtr nativePins = Native.MediaSocket_pins(nativeSocket);
                int nPins = Native.MediaPinList_count(nativePins);

                // When the pin count is unchanged, existing pin objects are updated in place, so
                // references that callers hold stay current. Otherwise the pin list is rebuilt
                // from the native pins.
                if (sockets[i].Pins.Count == nPins)
                {
                    for (int j = 0; j < nPins; j++)
                    {
                        IntPtr nativePin = Native.MediaPinList_at(nativePins, j);
                        sockets[i].Pins[j].CopyFromNative(nativePin);
                    }
                }
                else
                {
                    sockets[i].Pins.Clear();

                    for (int j = 0; j < nPins; j++)
                    {
                        IntPtr nativePin = Native.MediaPinList_at(nativePins, j);
                        sockets[i].Pins.Add(MediaPin.FromNative(nativePin));
                    }
                }
            }
        }
        /// <summary>
        /// Prepares inputs and outputs for transcoding
        ///
        /// There are two alternative ways to configure the transcoder input and output sockets:
        ///
        /// 1) Manually. To configure manually, set all pins you want to process
        /// (by default Transcoder.Inputs and Transcoder.Outputs only contain sample audio and video pins).
        ///
        /// 2) AutoConnect. This option automatically inserts filters inside the transcoding topology
        /// for the best matching of incompatible formats setup by the other socket.
        /// </summary>
        public bool Open()
        {
            CheckDisposed();

            IntPtr nativeInputs = Native.Transcoder_inputs(nativeRef);
            IntPtr nativeOutputs = Native.Transcoder_outputs(nativeRef);

            CopyToNativeSockets(this.Inputs, nativeInputs);
            CopyToNativeSockets(this.Outputs, nativeOutputs);

            // Sockets are copied back whether or not opening succeeded, so the managed pins
            // reflect whatever the native side negotiated or left behind.
            bool result = Native.Transcoder_open(nativeRef);

            CopyFromNativeSockets(nativeInputs, this.Inputs);
            CopyFromNativeSockets(nativeOutputs, this.Outputs);

            return result;
        }

        /// <summary>
        /// Runs the transcoder pipeline in a background thread
        ///
        /// Call to check the transcoding status and to receive
        /// periodic notifications on the transcoding progress
        /// </summary>
        public bool Run()
        {
            CheckDisposed();
            return Native.Transcoder_run(nativeRef);
        }

        /// <summary>
        /// Pushes the next input media sample to be processed by the transcoder.
        /// Starts transcoding on the first call.
        ///
        /// Transcoding outputs are stored internally and available for pulll by calling Transcoder.Pull
        /// </summary>
        /// <param name="inputIndex">
        /// Zero based index of the socket to push to.
        /// Must be a valid index of an input socket already added to Transcoder.Inputs</param>
        /// <param name="inputSample">
        /// The sample to be transcoded. If null is passed as a value the method simply marks
        /// the end-of-stream for the input socket at inputIndex.
        /// </param>
        public bool Push(int inputIndex, MediaSample inputSample)
        {
            CheckDisposed();

            bool result;

            if (inputSample != null)
            {
                EnsureNativeSample();
                inputSample.CopyPropsToNative(nativeSample);

                //Pin buffer and create a native one
                GCHandle handle = new GCHandle();
                // A null or empty buffer is sent as a sample with no buffer attached.
                if (inputSample.Buffer != null && inputSample.Buffer.DataSize > 0)
                {
                    IntPtr nativeBuffer = Native.AVBlocksCreateMediaBuffer(0);

                    // The managed array is pinned because the native buffer points straight into
                    // it. The pin must last until Transcoder_push returns, and is freed only after
                    // that.
                    handle = GCHandle.Alloc(inputSample.Buffer.Bytes, GCHandleType.Pinned);
                    // The pointer starts at DataOffset and covers DataSize bytes. For example,
                    // offset 16 and size 100 expose array elements 16 through 115.
                    IntPtr p = Marshal.UnsafeAddrOfPinnedArrayElement(inputSample.Buffer.Bytes, inputSample.Buffer.DataOffset);
                    Native.MediaBuffer_attach(nativeBuffer, p, inputSample.Buffer.DataSize, true);

                    Native.MediaSample_setBuffer(nativeSample, nativeBuffer);
                    // Only the local reference from AVBlocksCreateMediaBuffer is released here,
                    // after the buffer has been set on the sample.
                    Native.Reference_release(nativeBuffer);
                }
                else
                    Native.MediaSample_setBuffer(nativeSample, IntPtr.Zero);

                result = Native.Transcoder_push(nativeRef, inputIndex, nativeSample);

                if (handle.IsAllocated)
                    handle.Free();

                // Resetting the data range to zero length marks the pushed bytes as consumed.
                if (inputSample.Buffer != null)
                    inputSample.Buffer.SetData(0, 0);
            }
            else
                result = Native.Transcoder_push(nativeRef, inputIndex, IntPtr.Zero);

            return result;
        }

        public bool PushUnmanaged(int inputIndex, MediaSample inputSample)
        {
            CheckDisposed();

            bool result;

            if (inputSample != null)
            {
                EnsureNativeSample();
                inputSample.CopyPropsToNative(nativeSample);

                if (inputSample.UnmanagedBuffer != null && inputSample.UnmanagedBuffer.DataSize > 0)
                {
                    // The unmanaged buffer's own native reference is attached directly, with no
                    // copy and no pinning.
                    IntPtr nativeBuffer = inputSample.UnmanagedBuffer.NativeRef;
                    Native.MediaSample_setBuffer(nativeSample, nativeBuffer);
                }
                else
                    Native.MediaSample_setBuffer(nativeSample, IntPtr.Zero);

                result = Native.Transcoder_push(nativeRef, inputIndex, nativeSample);

                // The buffer is cleared after the push, whatever the result.
                if (inputSample.UnmanagedBuffer != null)
                    inputSample.UnmanagedBuffer.Clear();
            }
            else
                result = Native.Transcoder_push(nativeRef, inputIndex, IntPtr.Zero);

            return result;
        }

        /// <summary>
        /// Pulls the next output media sample from the transcoder.
        /// Should not be called before <see cref="Transcoder.Push"/>.
        /// 
        /// <para>It does nothing if called after transcoding is done</para>
        /// </summary>
        /// <param name="outputIndex">
        /// Will be set to zero based index of the socket you successfully pulled the sample from.
        /// </param>
        /// <param name="outputSample">Must not be null. Must be initialized with
        /// <see cref="MediaSample"/> or one of its derived classes.
        /// </param>
        public bool Pull(out int outputIndex, MediaSample outputSample)
        {
            CheckDisposed();
            EnsureNativeSample();

            bool result = Native.Transcoder_pull(nativeRef, out outputIndex, nativeSample);

            // A null outputSample is allowed. The pulled sample is then dropped, and only the
            // result and outputIndex are returned.
            if (result && outputSample != null)
            {
                outputSample.CopyPropsFromNative(nativeSample);
                // The caller's Buffer is replaced by a new object built from the native buffer,
                // not filled in place.
                outputSample.Buffer = MediaBuffer.FromNative(Native.MediaSample_buffer(nativeSample));
            }

            return result;
        }

        public bool PullUnmanaged(out int outputIndex, MediaSample outputSample)
        {
            CheckDisposed();
            EnsureNativeSample();

            bool result = Native.Transcoder_pull(nativeRef, out outputIndex, nativeSample);

            if (result && outputSample != null)
            {
                outputSample.CopyPropsFromNative(nativeSample);
                // The previous unmanaged buffer is released before it is replaced, so repeated
                // pulls into the same sample do not accumulate native buffers.
                if (outputSample.UnmanagedBuffer != null)
                    outputSample.UnmanagedBuffer.Release();

                IntPtr nativeBuffer = Native.MediaSample_buffer(nativeSample);
                if (nativeBuffer != IntPtr.Zero)
                    outputSample.UnmanagedBuffer = new UnmanagedMediaBuffer(nativeBuffer);
                else
                    outputSample.UnmanagedBuffer = null;
            }

            // The buffer is detached from the shared native sample after every pull, so the sample
            // never holds on to a buffer now owned by outputSample.
            Native.MediaSample_setBuffer(nativeSample, IntPtr.Zero);
            return result;
        }

        /// <summary>
        /// Frees all transcoding resources and releases <see cref="Transcoder.Inputs"/> and <see cref="Transcoder.Outputs"/>
        /// to receive control over configuring new ones.
        /// </summary>
        public void Close()
        {
            CheckDisposed();
            Native.Transcoder_close(nativeRef);
            // Closing also drops the shared sample. A later Push or Pull creates a fresh one.
            DisposeNativeSample();
        }

        /// <summary>
        /// Flushes the transcoding pipeline. Call this after you have pushed the last media sample to the transcoder.
        /// </summary>
        public bool Flush()
        {
            CheckDisposed();
            return Native.Transcoder_flush(nativeRef);
        }

        /// <summary>
        /// Stops transcoding input sample and pulls output until flush is called
        /// </summary>
        /// <param name="inputIndex">Zero based index of the input socket</param>
        public bool Stop(int inputIndex)
        {
            CheckDisposed();
            return Native.Transcoder_stop(nativeRef, inputIndex);
        }

        #endregion

        #region callback event handlers

        private void OnNativeProgress(double currentTime, double totalTime, IntPtr callbackParam)
        {
            // The handler is copied to a local so that a concurrent unsubscribe cannot null the
            // field between the check and the call.
            EventHandler<TranscoderProgressEventArgs> eventHandler = onProgress;
            if (eventHandler != null)
                eventHandler(this, new TranscoderProgressEventArgs(currentTime, totalTime));
        }

        private void OnNativeStatus(TranscoderStatus status, IntPtr callbackParam)
        {
            EventHandler<TranscoderStatusEventArgs> eventHandler = onStatus;
            if (eventHandler != null)
                eventHandler(this, new TranscoderStatusEventArgs(status));
        }

        private bool OnNativeContinue(double currentTime, IntPtr callbackParam)
        {
            // With no subscribers, transcoding continues.
            EventHandler<TranscoderContinueEventArgs> eventHandler = onContinue;
            if (eventHandler != null)
            {
                // All handlers share one args object, so the value left by the last handler
                // decides, and a later handler can undo an earlier false.
                TranscoderContinueEventArgs args = new TranscoderContinueEventArgs(currentTime);
                eventHandler(this, args);
                return args.Continue;
            }
            return true;
        }

        #endregion

        #region Transcoder event handlers

        private EventHandler<TranscoderProgressEventArgs> onProgress;
        /// <summary>
        /// The specified handler will be invoked during transcoding (in async mode)
        /// </summary>
        public event EventHandler<TranscoderProgressEventArgs> OnProgress
        {
            add
            {
                EventHandler<TranscoderProgressEventArgs> oldEventHandler = onProgress;
                EventHandler<TranscoderProgressEventArgs> comparand;
                EventHandler<TranscoderProgressEventArgs> newEventHandler;
                // This is a lock-free add. If another thread changed the field between the read
                // and the exchange, the loop retries with the newer value.
                do
                {
                    comparand = oldEventHandler;
                    newEventHandler = (EventHandler<TranscoderProgressEventArgs>)Delegate.Combine(comparand, value);
                    oldEventHandler = System.Threading.Interlocked.CompareExchange<EventHandler<TranscoderProgressEventArgs>>(ref onProgress, newEventHandler, comparand);
                }
                while ((object)oldEventHandler != (object)comparand);
            }

            remove
            {
                EventHandler<TranscoderProgressEventArgs> oldEventHandler = onProgress;
                EventHandler<TranscoderProgressEventArgs> comparand;
                EventHandler<TranscoderProgressEventArgs> newEventHandler;
                // This is a lock-free remove with the same retry rule as add. Removing a handler
                // that was never added leaves the list unchanged.
                do
                {
                    comparand = oldEventHandler;
                    newEventHandler = (EventHandler<TranscoderProgressEventArgs>)Delegate.Remove(comparand, value);
                    oldEventHandler = System.Threading.Interlocked.CompareExchange(ref onProgress, newEventHandler, comparand);
                }
                while ((object)oldEventHandler != (object)comparand);
            }
        }

        private EventHandler<TranscoderStatusEventArgs> onStatus;
        /// <summary>
        /// The specified handler will be invoked during transcoding (in async mode) only if transcoding status has changed
        /// </summary>
        public event EventHandler<TranscoderStatusEventArgs> OnStatus
        {
            add
            {
                EventHandler<TranscoderStatusEventArgs> oldEventHandler = onStatus;
                EventHandler<TranscoderStatusEventArgs> comparand;
                EventHandler<TranscoderStatusEventArgs> newEventHandler;
                // This uses the same compare-and-swap retry loop as OnProgress.
                do
                {
                    comparand = oldEventHandler;
                    newEventHandler = (EventHandler<TranscoderStatusEventArgs>)Delegate.Combine(comparand, value);
                    oldEventHandler = System.Threading.Interlocked.CompareExchange(ref onStatus, newEventHandler, comparand);
                }
                while ((object)oldEventHandler != (object)comparand);
            }

            remove
            {
                EventHandler<TranscoderStatusEventArgs> oldEventHandler = onStatus;
                EventHandler<TranscoderStatusEventArgs> comparand;
                EventHandler<TranscoderStatusEventArgs> newEventHandler;
                do
                {
                    comparand = oldEventHandler;
                    newEventHandler = (EventHandler<TranscoderStatusEventArgs>)Delegate.Remove(comparand, value);
                    oldEventHandler = System.Threading.Interlocked.CompareExchange(ref onStatus, newEventHandler, comparand);
                }
                while ((object)oldEventHandler != (object)comparand);
            }
        }

        private EventHandler<TranscoderContinueEventArgs> onContinue;
        /// <summary>
        /// The specified handler will be invoked during transcoding to decide whether transcoding should continue
        /// </summary>
        public event EventHandler<TranscoderContinueEventArgs> OnContinue
        {
            add
            {
                EventHandler<TranscoderContinueEventArgs> oldEventHandler = onContinue;
                EventHandler<TranscoderContinueEventArgs> comparand;
                EventHandler<TranscoderContinueEventArgs> newEventHandler;
                // This uses the same compare-and-swap retry loop as OnProgress.
                do
                {
                    comparand = oldEventHandler;
                    newEventHandler = (EventHandler<TranscoderContinueEventArgs>)Delegate.Combine(comparand, value);
                    oldEventHandler = System.Threading.Interlocked.CompareExchange(ref onContinue, newEventHandler, comparand);
                }
                while ((object)oldEventHandler != (object)comparand);
            }

            remove
            {
                EventHandler<TranscoderContinueEventArgs> oldEventHandler = onContinue;
                EventHandler<TranscoderContinueEventArgs> comparand;
                EventHandler<TranscoderContinueEventArgs> newEventHandler;
                do
                {
                    comparand = oldEventHandler;
                    newEventHandler = (EventHandler<TranscoderContinueEventArgs>)Delegate.Remove(comparand, value);
                    oldEventHandler = System.Threading.Interlocked.CompareExchange(ref onContinue, newEventHandler, comparand);
                }
                while ((object)oldEventHandler != (object)comparand);
            }
        }

        #endregion

        #region error related methods

        /// <summary>
        /// Provides access to last error information
        /// </summary>
        public ErrorInfo Error
        {
            get
            {
                // The same ErrorInfo instance is returned every time and refreshed from native
                // state on each read. A reference kept from an earlier read changes when Error is
                // read again.
                CheckDisposed();

                IntPtr nativeErrorInfo = Native.Transcoder_error(this.nativeRef);
                errorInfo.CopyFromNative(nativeErrorInfo);

                return errorInfo;
            }
        }

        #endregion
    }
}
