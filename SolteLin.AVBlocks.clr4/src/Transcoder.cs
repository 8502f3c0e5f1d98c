using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SolteLin.AVBlocks
{
    /// <summary>
    /// Managed wrapper over a native transcoder handle. A zero nativeRef marks the object as
    /// disposed, and public members check it first and throw ObjectDisposedException.
    /// </summary>
    public class Transcoder : Block
    {
        //
        // Native Imports
        //
        private IntPtr nativeRef;
        /// <summary>
        /// A single native sample is reused by every Push and Pull call. It is created lazily by
        /// EnsureNativeSample and released by Close or by disposal.
        /// </summary>
        private IntPtr nativeSample;
        /// <summary>
        /// The delegates are kept in fields so they stay reachable while native code holds the
        /// function pointers passed to the setters below.
        /// </summary>
        private Native.TranscoderProgressCallback nativeProgressCallback;
        private Native.TranscoderContinueCallback nativeContinueCallback;
        private Native.TranscoderStatusCallback nativeStatusCallback;
        private Native.TranscoderInputChangeCallback nativeInputChangeCallback;

        //
        // Lifetime
        //
        /// <summary>
        /// default constructor
        /// </summary>
        public Transcoder()
        {
            // The handle is created first because every callback setter below needs it.
            this.nativeRef = Native.AVBlocksCreateTranscoder();

            this.nativeProgressCallback = new Native.TranscoderProgressCallback(OnNativeProgress);
            Native.Transcoder_setProgressCallback(nativeRef, this.nativeProgressCallback, IntPtr.Zero);

            this.nativeContinueCallback = new Native.TranscoderContinueCallback(OnNativeContinue);
            Native.Transcoder_setContinueCallback(nativeRef, this.nativeContinueCallback, IntPtr.Zero);

            this.nativeStatusCallback = new Native.TranscoderStatusCallback(OnNativeStatus);
            Native.Transcoder_setStatusCallback(nativeRef, this.nativeStatusCallback, IntPtr.Zero);

            this.nativeInputChangeCallback = new Native.TranscoderInputChangeCallback(OnNativeInputChange);
            Native.Transcoder_setInputChangeCallback(nativeRef, this.nativeInputChangeCallback, IntPtr.Zero);
        }

        /// <summary>
        /// Input Media Sockets
        /// </summary>
        public override MediaSocketList Inputs
        {
            get
            {
                CheckDisposed();
                return inputs;
            }
        }
        /// <summary>
        /// Output Media Sockets
        /// </summary>
        public override MediaSocketList Outputs
        {
            get
            {
                CheckDisposed();
                return outputs;
            }
        }

        /// <summary>
        /// Allows the Transcoder to search for possible media pins if the one(s) provided to Open() do not match
        /// </summary>
        public bool AutoConnect
        {
            get
            {
                CheckDisposed();
                return Native.Transcoder_autoConnect(nativeRef);
            }
            set
            {
                CheckDisposed();
                Native.Transcoder_setAutoConnect(nativeRef, value);
            }
        }

        public bool AllowDemoMode
        {
            get
            {
                CheckDisposed();
                return Native.Transcoder_allowDemoMode(nativeRef);
            }
            set
            {
                CheckDisposed();
                Native.Transcoder_setAllowDemoMode(nativeRef, value);
            }
        }

        /// <summary>
        /// Clears the native list, then adds one native socket per managed socket in the same
        /// order, so native index i matches managed index i. The reference from ToNative is
        /// released right after the add, so the list must be what keeps each socket alive.
        /// </summary>
        private void CopyToNativeSockets(IList<MediaSocket> sockets, IntPtr nativeSockets)
        {
            Native.MediaSocketList_clear(nativeSockets);
            foreach (var socket in sockets)
            {
                var nativeSocket = socket.ToNative();
                Native.MediaSocketList_add(nativeSockets, nativeSocket);
                Native.Reference_release(nativeSocket);
            }            
        }

        /// <summary>
        /// Writes pin data back from the native sockets. The managed list must have at least as
        /// many sockets as the native list, because both are indexed with the same i.
        /// </summary>
        private void CopyFromNativeSockets(IntPtr nativeSockets, IList<MediaSocket> sockets)
        {
            var cnt = Native.MediaSocketList_count(nativeSockets);

            for (var i = 0; i < cnt; ++i )
            {
                var pins = Native.MediaSocket_pins(Native.MediaSocketList_at(nativeSockets, i));
                var pinCount = Native.MediaPinList_count(pins);

                // When the counts match, the existing MediaPin objects are updated in place, so
                // pins a caller already holds keep reflecting the native state.
                if (sockets[i].Pins.Count == pinCount)
                {
                    for (var j = 0; j < pinCount; ++j)
                    {
                        var pin = Native.MediaPinList_at(pins, j);
                        sockets[i].Pins[j].CopyFromNative(pin);
                    }
                }
                else
                {
                    // When the counts differ, pins cannot be matched by index, so the whole list
                    // is rebuilt from the native pins.
                    sockets[i].Pins.Clear();
                    for (var j = 0; j < pinCount; ++j)
                    {
                        var nativepin = Native.MediaPinList_at(pins, j);
                        sockets[i].Pins.Add(MediaPin.FromNative(nativepin));
                    }
                }
            }
        }

        //
        // Methods
        //
        /// <summary>
        /// Open the transcoder
        /// </summary>
        public override bool Open()
        {
            CheckDisposed();

            // Open runs in a fixed order: push the managed sockets to native, open, then copy
            // back. This lets Inputs and Outputs show any pins the native open changed.
            IntPtr nativeInputs = Native.Transcoder_inputs(this.nativeRef);
            IntPtr nativeOutputs = Native.Transcoder_outputs(this.nativeRef);

            CopyToNativeSockets(this.Inputs, nativeInputs);
            CopyToNativeSockets(this.Outputs, nativeOutputs);

            bool ok = Native.Transcoder_open(nativeRef);

            // The copy-back runs whether or not open succeeded.
            CopyFromNativeSockets(nativeInputs, this.Inputs);
            CopyFromNativeSockets(nativeOutputs, this.Outputs);

            return ok;
        }

        /// <summary>
        /// Starts the internal transcoding loop until the end of stream
        /// </summary>
        public bool Run()
        {
            CheckDisposed();
            return Native.Transcoder_run(nativeRef);
        }

        /// <summary>
        /// Sends an input sample into the Transcoder for processing which usually involves transcoding and demultiplexing.
        /// </summary>
        public override bool Push(int inputIndex, MediaSample inputSample)
        {
            CheckDisposed();

            bool res;
            // A null sample flushes this input (see the else branch).
            if (inputSample != null)
            {
                // Create the native sample if needed
                EnsureNativeSample();

                // Copy managed sample properties into the native sample
                inputSample.CopyPropsToNative(nativeSample);

                // Temporarily pin the managed input buffer and attach it to the native input sample
                GCHandle pinnedBuffer = new GCHandle();
                // The native buffer wraps the managed array without copying it. The pin must
                // outlive Transcoder_push and is freed right after that call.
                if (inputSample.Buffer != null)
                {
                    // Create a native media buffer to wrap the managed buffer
                    var nativeBuffer = Native.AVBlocksCreateMediaBuffer(0);

                    // Pin the managed buffer object in memory to prevent GC.
                    // Make sure the buffer is released after the push.
                    pinnedBuffer = GCHandle.Alloc(inputSample.Buffer.Start, GCHandleType.Pinned);

                    // Get the address of the buffer payload
                    IntPtr pinnedPayload = Marshal.UnsafeAddrOfPinnedArrayElement(inputSample.Buffer.Start, inputSample.Buffer.DataOffset);

                    // Attach the pinned buffer to this memory area (external memory)
                    Native.MediaBuffer_attach(nativeBuffer, pinnedPayload, inputSample.Buffer.DataSize, true);

                    // Only DataSize bytes starting at DataOffset are exposed. For example, offset
                    // 100 and size 400 exposes bytes 100 to 499 of Start.
                    Native.MediaSample_setBuffer(nativeSample, nativeBuffer);

                    // Release our reference to the native buffer
                    Native.Reference_release(nativeBuffer);
                }
                else
                {
                    // No managed buffer, so any buffer left on the reused native sample by an
                    // earlier call is cleared.
                    Native.MediaSample_setBuffer(nativeSample, IntPtr.Zero);
                }
                
                // The pinned handle is still allocated here. Freeing it before this call would let
                // the GC move the array while native code reads it.
                res = Native.Transcoder_push(nativeRef, inputIndex, nativeSample);

                // Release pinned managed buffer
                if (pinnedBuffer.IsAllocated)
                {
                    pinnedBuffer.Free();
                }

                //
                // Update the managed buffer
                //
                if (inputSample.Buffer != null)
                {
                    // After the push, the native buffer reports what is left unconsumed. Size 0
                    // means all data was consumed. A smaller size means part was consumed, and the
                    // native offset is relative to the attached payload. Example: DataOffset 100,
                    // DataSize 400, native offset 150 and size 250 give a managed offset of 250
                    // and a size of 250. An unchanged size leaves the managed buffer as it is.
                    IntPtr nativebuf = Native.MediaSample_buffer(nativeSample);
                    int newSize = Native.MediaBuffer_dataSize(nativebuf);

                    if (newSize == 0)
                    {
                        inputSample.Buffer.ResetData();
                    }
                    else if (newSize < inputSample.Buffer.DataSize)
                    {
                        int newOffset = Native.MediaBuffer_dataOffset(nativebuf);

                        inputSample.Buffer.SetData(inputSample.Buffer.DataOffset + newOffset, newSize);
                    }
                }

            }
            else //Flush
            {
                // A flush is sent as a zero sample handle.
                res = Native.Transcoder_push(nativeRef, inputIndex, IntPtr.Zero);
            }

            return res;
        }

        /// <summary>
        /// Variant for samples that carry an UnmanagedBuffer. Its native buffer is attached
        /// directly, with no pinning or copying, and nothing is written back afterwards. An
        /// UnmanagedBuffer with DataSize 0 is pushed as a sample without a buffer.
        /// </summary>
        public override bool PushUnmanaged(int inputIndex, MediaSample inputSample)
        {
            CheckDisposed();

            bool res;
            if (inputSample != null)
            {
                // Create the native sample if needed
                EnsureNativeSample();

                // Copy managed sample properties into the native sample
                inputSample.CopyPropsToNative(nativeSample);

                // if the Sample has an UnmanagedBuffer attach it to AVBlocks sample before push
                if (inputSample.UnmanagedBuffer != null && inputSample.UnmanagedBuffer.DataSize > 0)
                {
                    // the Native.MediaBuffer attached to our managed sample 
                    var nativeBuffer = inputSample.UnmanagedBuffer.NativeRef;
                    // give it to the Native.Sample
                    Native.MediaSample_setBuffer(nativeSample, nativeBuffer);


                    // The code above, 'Native.MediaSample_setBuffer(nativeSample, nativeBuffer)', implicitly relies on the fact that 
                    // 'inputSample' object is alive. This is the case if the Push() method is called by client code.
                }
                else
                {
                    // Clears any buffer left on the reused native sample by an earlier call.
                    Native.MediaSample_setBuffer(nativeSample, IntPtr.Zero);
                }

                res = Native.Transcoder_push(nativeRef, inputIndex, nativeSample);

                // Upon return from transcoder, nativeSample buffer is released, 
                // but our managed inputSample.UnmanagedBuffer.NativeRef holds a reference to it, so it stays alive.
            }
            else //Flush
            {
                res = Native.Transcoder_push(nativeRef, inputIndex, IntPtr.Zero);
            }

            return res;
        }

        /// <summary>
        /// Pull an output sample from the transcoder. 
        /// You must set the Recv() event handler and drain the transcoder until it returns false.
        /// </summary>
        /// <param name="outputIndex">output sample's index in the Outputs list</param>
        /// <param name="outputSample">the output sample</param>
        /// <returns>true on success, false otherwise</returns>
        public override bool Pull(out int outputIndex, MediaSample outputSample)
        {
            CheckDisposed();

            EnsureNativeSample();
            bool res = Native.Transcoder_pull(nativeRef, out outputIndex, nativeSample);
            // With a null outputSample the sample is still pulled and then discarded.
            if (res && null != outputSample)
            {
                outputSample.CopyPropsFromNative(nativeSample);
                // Each successful pull assigns a new MediaBuffer instead of reusing the previous
                // one.
                outputSample.Buffer = MediaBuffer.FromNative(Native.MediaSample_buffer(nativeSample));
            }
            return res;
        }

        /// <summary>
        /// Same as Pull, but the output buffer stays native and is wrapped in an
        /// UnmanagedMediaBuffer.
        /// </summary>
        public override bool PullUnmanaged(out int outputIndex, MediaSample outputSample)
        {
            CheckDisposed();

            EnsureNativeSample();
            bool res = Native.Transcoder_pull(nativeRef, out outputIndex, nativeSample);
            if (res && null != outputSample)
            {
                outputSample.CopyPropsFromNative(nativeSample);

                // Release the existing unmanaged buffer
                if (null != outputSample.UnmanagedBuffer)
                {
                    // Drops the reference held by the previous output before it is replaced.
                    outputSample.UnmanagedBuffer.Release();
                }

                // set new unmanaged buffer
                var bufRef = Native.MediaSample_buffer(nativeSample);
                if (bufRef != IntPtr.Zero)
                {
                    outputSample.UnmanagedBuffer = new UnmanagedMediaBuffer(bufRef);     
                }
                else
                {
                    outputSample.UnmanagedBuffer = null;
                }
            }

            // decrease the reference count of the sample releasing at this point the Buffer object attached to it too
            // if the buffer is referenced from managed code it will be stay alive as a MediaBuffer object
            Native.MediaSample_setBuffer(nativeSample, IntPtr.Zero);
            return res;
        }

        /// <summary>
        /// Stop the transcoder
        /// </summary>
        public override void Close()
        {
            CheckDisposed();
            Native.Transcoder_close(nativeRef);
            // The native sample is released on Close. The next Push or Pull creates a new one.
            DisposeNativeSample();
        }
        
        /// <summary>
        /// Flushes all transcoder stages
        /// </summary>
        /// <returns>true on success, false otherwise</returns>
        public override bool Flush()
        {
            CheckDisposed();
            return Native.Transcoder_flush(nativeRef);
        }

        /// <summary>
        /// Signals the end of stream to transcoder
        /// </summary>
        public override bool EndOfStream(int inputIndex)
        {
            CheckDisposed();
            return Native.Transcoder_endOfStream(nativeRef, inputIndex);
        }

        private void OnNativeProgress(double currentTime, double totalTime, IntPtr callbackParam)
        {
            // The handler is copied to a local so an unsubscribe between the check and the call
            // cannot leave a null to invoke.
            var e = OnProgress;

            if (e != null)
            {
                e(this, new TranscoderProgressEventArgs(currentTime, totalTime));
            }
        }

        private void OnNativeStatus(TranscoderStatus status, IntPtr callbackParam)
        {
            var e = OnStatus;

            if (e != null)
            {
                e(this, new TranscoderStatusEventArgs(status));
            }
        }

        /// <summary>
        /// With no subscriber, transcoding continues. All subscribers share one args object, so the
        /// last one to set Continue decides.
        /// </summary>
        private bool OnNativeContinue(double currentTime, IntPtr callbackParam)
        {
            var e = OnContinue;

            if (e != null)
            {
                TranscoderContinueEventArgs args = new TranscoderContinueEventArgs(currentTime);

                e(this, args);

                return args.Continue;
            }
            else
            {
                return true;
            }
        }

        private void OnNativeInputChange(int inputIndex, IntPtr callbackParam)
        {
            var e = OnInputChange;

            if (e != null)
            {
                e(this, new TranscoderInputChangeEventArgs(inputIndex));
            }
        }

        public event EventHandler<TranscoderProgressEventArgs> OnProgress;

        public event EventHandler<TranscoderStatusEventArgs> OnStatus;

        public event EventHandler<TranscoderContinueEventArgs> OnContinue;

        public event EventHandler<TranscoderInputChangeEventArgs> OnInputChange;

        /// <summary>
        /// The same ErrorInfo instance is returned every time and overwritten from native on each
        /// read. Copy its values if they must survive a later call.
        /// </summary>
        public override ErrorInfo Error { get
        {
            CheckDisposed();
            var native = Native.Transcoder_error(nativeRef);
            errorInfo.CopyFromNative(native);
            return errorInfo;
        }}

        /// <summary>
        /// These list instances are owned by this object and never replaced. Only their contents
        /// change.
        /// </summary>
        private MediaSocketList inputs = new MediaSocketList();
        private MediaSocketList outputs = new MediaSocketList();
        private ErrorInfo errorInfo = new ErrorInfo();

        //
        // private methods
        //
        private bool isDisposed { get { return IntPtr.Zero == this.nativeRef; } }

        private void CheckDisposed()
        {
            if (this.isDisposed)
                throw new ObjectDisposedException(null);
        }

        /// <summary>
        /// One native sample serves every Push and Pull call.
        /// </summary>
        private void EnsureNativeSample()
        {
            if (this.nativeSample == IntPtr.Zero)
            {
                this.nativeSample = Native.AVBlocksCreateMediaSample();
            }
        }

        private void DisposeNativeSample()
        {
            if (this.nativeSample != IntPtr.Zero)
            {
                Native.Reference_release(this.nativeSample);
                this.nativeSample = IntPtr.Zero;
            }
        }

        /// <summary>
        /// This can run more than once: the zero check lets both Dispose and the finalizer call it.
        /// The callback delegates are dropped only after the native transcoder is released.
        /// </summary>
        private void DisposeNative()
        {
            if (this.isDisposed)
                return;

            Native.Reference_release(this.nativeRef);
            this.nativeRef = IntPtr.Zero;
            this.nativeProgressCallback = null;
            this.nativeContinueCallback = null;
            this.nativeStatusCallback = null;
            this.nativeInputChangeCallback = null;

            DisposeNativeSample();
        }

        /// <summary>
        /// Release used resources
        /// </summary>
        public override void Dispose()
        {
            DisposeNative();
            // After an explicit dispose, the finalizer has nothing left to release.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only when Dispose was not called, and releases only native references.
        /// </summary>
        ~Transcoder()
        {
            DisposeNative();
        }
    }

    /// <summary>
    /// Event Arguments for TranscoderProgressEventHandler
    /// </summary>
    public class TranscoderProgressEventArgs : EventArgs
    {
        private double currentTime;
        private double totalTime;

        internal TranscoderProgressEventArgs(double currentTime, double totalTime)
        {
            this.currentTime = currentTime;
            this.totalTime = totalTime;
        }

        ///<summary>
        ///The current time being processed by the transcoder
        ///</summary>
        public double CurrentTime
        {
            get { return this.currentTime; }
            internal set { this.currentTime = value; }
        }

        ///<summary>
        ///The total time if known or zero otherwise
        ///</summary>
        public double TotalTime
        {
            get { return this.totalTime; }
            internal set { this.totalTime = value; }
        }
    };

    /// <summary>
    /// Event arguments for TranscoderStatusEventHandler
    /// </summary>
    public class TranscoderStatusEventArgs : EventArgs
    {
        private TranscoderStatus status;

        internal TranscoderStatusEventArgs(TranscoderStatus status)
        {
            this.status = status;
        }

        ///<summary>
        ///The status message
        ///</summary>
        public TranscoderStatus Status
        {
            get { return this.status; }
            internal set { this.status = value; }
        }
    }

    /// <summary>
    /// Event arguments for TranscoderContinueEventHandler
    /// </summary>
    public class TranscoderContinueEventArgs : EventArgs
    {
        private double currentTime;
        /// <summary>
        /// Defaults to true, so a handler that leaves it untouched lets transcoding continue.
        /// </summary>
        private bool continueTranscoding = true;

        internal TranscoderContinueEventArgs(double currentTime)
        {
            this.currentTime = currentTime;
        }

        ///<summary>
        ///The current time being processed by the transcoder
        ///</summary>
        public double CurrentTime
        {
            get { return this.currentTime; }
            internal set { this.currentTime = value; }
        }

        ///<summary>
        ///Whether the transcoder should continue; set to false to stop
        ///</summary>
        public bool Continue
        {
            get { return this.continueTranscoding; }
            set { this.continueTranscoding = value; }
        }
    };

    /// <summary>
    /// Event arguments for TranscoderInputChangeEventHandler
    /// </summary>
    public class TranscoderInputChangeEventArgs : EventArgs
    {
        private int inputIndex;

        internal TranscoderInputChangeEventArgs(int inputIndex)
        {
            this.inputIndex = inputIndex;
        }

        ///<summary>
        ///The index of the previous input
        ///</summary>
        public int InputIndex
        {
            get { return this.inputIndex; }
            internal set { this.inputIndex = value; }
        }
    };

}
