/*
 * Wraps a native audio-CD object so managed code can configure, burn and rip audio discs, and
 * turns the native callbacks into .NET events. The constructor creates the native object and
 * registers one callback structure whose delegates forward to the private OnNative handlers, which
 * build event-argument objects and raise the matching public events. Device, burn flags, write
 * method and decoding method go straight to native setters. CDText, CDSession and the AudioInputs
 * list live only on the managed side until WriteToCD, CreateCDSession or SessionLength turn them
 * into temporary native objects. Most public members call CheckDisposed first, and disposal is
 * marked by the native handle being IntPtr.Zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolteLin.Burner
{
    #region EventArgs

    /// <summary>
    /// Carries a yes/no answer back to the native code: the AudioCD handlers start Continue at true
    /// and return whatever value is left after all subscribers have run.
    /// </summary>
    public class AudioCDContinueEventArgs : EventArgs
    {
        /// <summary>
        /// Internal, so only this assembly creates instances; subscribers receive and change them
        /// but cannot construct them.
        /// </summary>
        internal AudioCDContinueEventArgs()
        { }

        /// <summary>
        /// Getter / setter returning whether the process blocked by the <see cref='SolteLin.Burner.AudioCD.OnContinueWrite'/>
        /// or the <see cref='SolteLin.Burner.AudioCD.OnContinueRead'/> event should continue.
        /// </summary>
        /// <value>
        /// <b>true</b> if the process should continue, <b>false</b> if not.
        /// </value>
        public bool Continue { get; set; }
    }

    /// <summary>
    /// Progress report for both reads and writes; AudioCD fills both values from the unsigned
    /// counters the native layer passes in.
    /// </summary>
    public class AudioCDProgressEventArgs : EventArgs
    {
        private int current;
        private int all;

        public AudioCDProgressEventArgs()
        {}

        /// <summary>
        /// Getter / setter for the current writing position in the buffer in bytes.
        /// </summary>
        public int Position
        {
            get { return current; }
            // Only AudioCD assigns the position, while All can also be written by subscribers.
            internal set { current = value; }
        }

        /// <summary>
        /// Total the position is measured against, copied from the native all counter.
        /// </summary>
        public int All
        {
            get { return all; }
            set { all = value; }
        }
    }

    /// <summary>
    /// Wraps the AudioCDStatus value handed to the native read or write status callback.
    /// </summary>
    public class AudioCDStatusEventArgs : EventArgs
    {
        private AudioCDStatus status;

        public AudioCDStatusEventArgs()
        {}

        public AudioCDStatus Status
        {
            get { return status; }
            internal set { status = value; }
        }
    }

    /// <summary>
    /// Per-track write progress; both values come unchanged from the native write-track callback.
    /// </summary>
    public class AudioCDTrackStatusEventArgs : EventArgs
    {
        private int track;
        private int percent;

        public AudioCDTrackStatusEventArgs()
        {}

        public int Track
        {
            get { return track; }
            internal set { track = value; }
        }

        /// <summary>
        /// Copied as received, with no range check applied here.
        /// </summary>
        public int PercentWritten
        {
            get { return percent; }
            internal set { percent = value; }
        }
    }

    #endregion

    /// <summary>
    /// Owns one native audio-CD handle for its whole lifetime; Dispose or the finalizer releases
    /// it.
    /// </summary>
    public class AudioCD : IDisposable
    {
        /// <summary>
        /// IntPtr.Zero means disposed, and isDisposed tests exactly that.
        /// </summary>
        private IntPtr nativeRef = IntPtr.Zero;
        private Device device;
        /// <summary>
        /// Held in a field so the delegates registered with the native object stay reachable and
        /// are not collected while native code can still call them.
        /// </summary>
        private NativeAPI.AudioCDCallback nativeCallback;
        /// <summary>
        /// Stored only on the managed side; WriteToCD builds native CD-Text from it, so a change
        /// takes effect at the next write.
        /// </summary>
        private CDText cdtext;
        /// <summary>
        /// Pushed to the native object by CreateCDSession, SessionLength and WriteToCD; null clears
        /// the native session.
        /// </summary>
        private CDSession session;
        /// <summary>
        /// Callers edit this list directly; it reaches native code only through UpdateNativeInputs,
        /// which skips null entries.
        /// </summary>
        private List<AudioInput> audioInputs = new List<AudioInput>();
        /// <summary>
        /// One instance reused by Error, so each read overwrites the previous result in place.
        /// </summary>
        private ErrorInfo errorInfo = new ErrorInfo();

        public AudioCD()
        {
            // Created before the callback so AudioCD_setCallback below has a handle to bind to.
            nativeRef = NativeAPI.CreateAudioCD();

            // create the callback and assign the delegates
            nativeCallback = new NativeAPI.AudioCDCallback();
            // Each native hook is bound to a private forwarder that raises the public event of the
            // same name.
            nativeCallback.OnContinueWrite = new NativeAPI.AudioCD_OnContinueWrite(OnNativeContinueWrite);
            nativeCallback.OnContinueRead = new NativeAPI.AudioCD_OnContinueRead(OnNativeContinueRead);
            
            nativeCallback.OnWriteProgress = new NativeAPI.AudioCD_OnWriteProgress(OnNativeWriteProgress);
            nativeCallback.OnReadProgress = new NativeAPI.AudioCD_OnReadProgress(OnNativeReadProgress);
            
            nativeCallback.OnWriteStatus = new NativeAPI.AudioCD_OnWriteStatus(OnNativeWriteStatus);
            nativeCallback.OnReadStatus = new NativeAPI.AudioCD_OnReadStatus(OnNativeReadStatus);
            
            nativeCallback.OnWriteTrack = new NativeAPI.AudioCD_OnWriteTrack(OnNativeWriteTrack);

            // Registration comes last, once every delegate field is set.
            NativeAPI.AudioCD_setCallback(nativeRef, nativeCallback);
        }

        /// <summary>
        /// Throws an exception if this AudioCD is disposed.
        /// </summary>
        private void CheckDisposed()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(null);
            }
        }

        private bool isDisposed
        {
            get { return IntPtr.Zero == nativeRef; }
        } 

        /// <summary>
        /// Releases the native handle at most once; the Zero check makes repeated calls from
        /// Dispose and the finalizer harmless.
        /// </summary>
        private void DisposeNative()
        {
            if (isDisposed)
            {
                return;
            }

            NativeAPI.AudioCD_release(nativeRef);
            nativeRef = IntPtr.Zero;
        }

        /// <summary>
        /// Releases the native object, drops the callback delegates and suppresses finalization; a
        /// second call returns at once.
        /// </summary>
        public void Dispose()
        {
            if (isDisposed)
            {
                return;
            }

            DisposeNative();            
                       
            // remove reference to callback delegates 
            nativeCallback = null;
            // Finalization is no longer needed because the native handle is already released.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Fallback when Dispose was never called; only the native handle is released here.
        /// </summary>
        ~AudioCD()
        {
            DisposeNative();
        }

        public Device Device
        {
            get
            {
                CheckDisposed();
                return device;
            }

            set
            {
                CheckDisposed();
                // A null device is passed on as IntPtr.Zero, and the managed reference is kept so
                // the getter returns the same object.
                NativeAPI.AudioCD_setDevice(nativeRef,
                                            (value != null) ? value.NativeRef : IntPtr.Zero);
                device = value;
            }
        }

        public bool SimulateBurn
        {
            get
            {
                CheckDisposed();
                return NativeAPI.AudioCD_simulateBurn(nativeRef);
            }

            set
            {
                CheckDisposed();
                NativeAPI.AudioCD_setSimulateBurn(nativeRef, value);
            }
        }

        public bool CloseDisc
        {
            get
            {
                CheckDisposed();
                return NativeAPI.AudioCD_closeDisc(nativeRef);
            }

            set
            {
                CheckDisposed();
                NativeAPI.AudioCD_setCloseDisc(nativeRef, value);
            }
        }

        /// <summary>
        /// Setting this only stores the reference; nothing native changes until WriteToCD.
        /// </summary>
        public CDText CDText
        {
            get
            {
                CheckDisposed();
                return cdtext;
            }

            set
            {
                CheckDisposed();
                cdtext = value;
            }
        }

        /// <summary>
        /// CreateCDSession returns a new object rather than updating this one.
        /// </summary>
        public CDSession CDSession
        {
            get
            {
                CheckDisposed();
                return session;
            }

            set
            {
                CheckDisposed();
                session = value;
            }
        }
        
        /// <summary>
        /// Determines the length of a specific audio input file. 
        /// </summary>
        /// <param name="input">The input which to get the length.</param>
        /// <returns>If an error occured the method returns -1.</returns>
        public int GetInputLength(AudioInput input)
        {
            CheckDisposed();
            // A null input is still forwarded, as IntPtr.Zero, so the native call decides the
            // result.
            if (input == null)
            {
                return NativeAPI.AudioCD_inputLength(nativeRef, IntPtr.Zero);
            }
            else
            {
                // A temporary native copy is built from the managed settings, measured, then
                // released.
                IntPtr nativeInput = input.ToNative();
                int length = NativeAPI.AudioCD_inputLength(nativeRef, nativeInput);
                NativeAPI.AudioInput_release(nativeInput);
                return length;
            }
        }

        public AudioDecodingMethod AudioDecodingMethod
        {
            get
            {
                CheckDisposed();
                return NativeAPI.AudioCD_audioDecodingMethod(nativeRef);
            }

            set
            {
                CheckDisposed();
                NativeAPI.AudioCD_setAudioDecodingMethod(nativeRef, value);
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, and skips the disposal check; edits are picked up at
        /// the next native sync.
        /// </summary>
        public IList<AudioInput> AudioInputs
        {
            get { return audioInputs; }
        }
        
        /// <summary>
        /// Rebuilds the native list from scratch: clear first, then add each non-null entry in
        /// order. Example: inputs [A, null, B] give a native list of two, with A at index 0 and B
        /// at index 1.
        /// </summary>
        private void CopyToNativeAudioInputs(IList<AudioInput> audioInputs, IntPtr nativeInputList)
        {
            NativeAPI.AudioInputList_clear(nativeInputList);

            foreach (AudioInput ai in audioInputs)
            {
                if (ai != null)
                {
                    IntPtr nativeAI = ai.ToNative();
                    NativeAPI.AudioInputList_add(nativeInputList, nativeAI);
                    // The temporary native input is released right after being added.
                    NativeAPI.AudioInput_release(nativeAI);
                }
            }
        }

        private void UpdateNativeInputs()
        {
            // Fetches the native object's own input list and overwrites its contents.
            IntPtr nativeInputs = NativeAPI.AudioCD_audioInputs(nativeRef);
            CopyToNativeAudioInputs(audioInputs, nativeInputs);
        }

        /// <summary>
        /// Mirrors the managed session into the native object, or clears it when session is null; a
        /// temporary native session is created, filled, set and then released.
        /// </summary>
        private void UpdateNativeSession()
        {
            if (session == null)
            {
                NativeAPI.AudioCD_setCDSession(nativeRef, IntPtr.Zero);
                return;
            }

            IntPtr nativeSession = NativeAPI.CreateCDSession();
            session.CopyToNative(nativeSession);
            NativeAPI.AudioCD_setCDSession(nativeRef, nativeSession);
            NativeAPI.CDSession_release(nativeSession);
        }

        /// <summary>
        /// Pushes inputs and the current session so the native side works on current data, then
        /// copies the native result into a new managed CDSession; returns null when the native call
        /// yields IntPtr.Zero.
        /// </summary>
        public CDSession CreateCDSession()
        {
            CheckDisposed();

            UpdateNativeInputs();
            UpdateNativeSession();

            IntPtr nativeSession = NativeAPI.AudioCD_createCDSession(nativeRef);

            if (nativeSession == IntPtr.Zero)
            {
                return null;
            }

            // This local shadows the session field, which is left unchanged.
            CDSession session = new CDSession();
            session.CopyFromNative(nativeSession);
            return session;
        }

        /// <summary>
        /// Session and inputs are synchronised before the native query, so the length reflects the
        /// current managed state.
        /// </summary>
        public int SessionLength
        {
            get
            {
                CheckDisposed();
                UpdateNativeSession();
                UpdateNativeInputs();
                return NativeAPI.AudioCD_sessionLength(nativeRef);
            }
        }

        public WriteMethod WriteMethod
        {
            get
            {
                CheckDisposed();
                return NativeAPI.AudioCD_writeMethod(nativeRef);
            }

            set
            {
                CheckDisposed();
                NativeAPI.AudioCD_setWriteMethod(nativeRef, value);
            }
        }

        /// <summary>
        /// Pushes CD-Text, inputs and session in that order, then starts the burn and returns the
        /// native success flag.
        /// </summary>
        public bool WriteToCD()
        {
            CheckDisposed();

            // Update native CDText and set it on AudioCD.
            if (cdtext == null)
            {
                // Null clears any CD-Text set by an earlier write.
                NativeAPI.AudioCD_setCDText(nativeRef, IntPtr.Zero);
            }
            else
            {
                // Temporary native CD-Text, released once handed to the native object.
                IntPtr nativeCDText = NativeAPI.CreateCDText();
                cdtext.CopyToNative(nativeCDText);
                NativeAPI.AudioCD_setCDText(nativeRef, nativeCDText);
                NativeAPI.CDText_release(nativeCDText);
            }

            UpdateNativeInputs();
            UpdateNativeSession();

            // Burn and return status.
            return NativeAPI.AudioCD_writeToCD(nativeRef);
        }

        public ErrorInfo Error
        {
            get
            {
                CheckDisposed();

                // The native error info is copied into the shared errorInfo instance.
                IntPtr nativeError = NativeAPI.AudioCD_error(nativeRef);
                errorInfo.CopyFromNative(nativeError);
                return errorInfo;
            }
        }

        /// <summary>
        /// Maps the native input that failed back to the caller's object through its position in
        /// the native list.
        /// </summary>
        public AudioInput ErrorInput
        {
            get
            {
                CheckDisposed();

                IntPtr nativeErrorInput = NativeAPI.AudioCD_errorInput(nativeRef);
                // The index is looked up in the native list last built by UpdateNativeInputs; a
                // negative index means no match.
                int errorIdx = NativeAPI.AudioInputList_indexOf(NativeAPI.AudioCD_audioInputs(nativeRef), nativeErrorInput);

                if (errorIdx < 0)
                {
                    return null;
                }
                else
                {
                    // Index N is the Nth non-null managed entry, which holds only if AudioInputs
                    // was not edited since that sync. Example: managed [A, null, B] with errorIdx
                    // 1 yields B.
                    return audioInputs.Where(ai => ai != null).ElementAt(errorIdx); // the native list holds no nulls
                }
            }
        }

        /// <summary>
        /// Reads a whole track into output through a temporary native output that is released after
        /// the call.
        /// </summary>
        public bool ReadFromCD(int trackNumber, AudioOutput output)
        {
            CheckDisposed();
            IntPtr nativeOutput = output.ToNative();
            bool result = NativeAPI.AudioCD_readTrackFromCD(nativeRef, trackNumber, nativeOutput);
            NativeAPI.AudioOutput_release(nativeOutput);
            // Keeps output, and the stream proxy its ToNative stored, reachable until the native
            // read has returned.
            GC.KeepAlive(output);
            return result;
        }

        /// <summary>
        /// Reads blocks counted from startLba; otherwise handled exactly like the track overload.
        /// </summary>
        public bool ReadFromCD(int startLba, int blocks, AudioOutput output)
        {
            CheckDisposed();
            IntPtr nativeOutput = output.ToNative();
            bool result = NativeAPI.AudioCD_readBlocksFromCD(nativeRef, startLba, blocks, nativeOutput);
            NativeAPI.AudioOutput_release(nativeOutput);
            GC.KeepAlive(output);
            return result;
        }


        #region callback
        #pragma warning disable 0067 

        // Events
        public event EventHandler<AudioCDProgressEventArgs> OnWriteProgress;
        public event EventHandler<AudioCDProgressEventArgs> OnReadProgress;
        public event EventHandler<AudioCDStatusEventArgs> OnWriteStatus;
        public event EventHandler<AudioCDStatusEventArgs> OnReadStatus;
        public event EventHandler<AudioCDTrackStatusEventArgs> OnWriteTrack;
        /// <summary>
        /// Subscribers may set Continue to false to stop the blocked process; with no subscriber it
        /// continues.
        /// </summary>
        public event EventHandler<AudioCDContinueEventArgs> OnContinueWrite;
        public event EventHandler<AudioCDContinueEventArgs> OnContinueRead;
        #pragma warning restore 0067


        // native handlers
        #region Native Callback Implementation

        private bool OnNativeContinueWrite(IntPtr context)
        {
            // fire event
            AudioCDContinueEventArgs eventArgs = new AudioCDContinueEventArgs();
            // Defaulting to true lets the operation proceed when nobody handles the event.
            eventArgs.Continue = true;

            // Copying the delegate to a local first avoids a race with a subscriber removing
            // itself between the null check and the call.
            var handler = OnContinueWrite;
            if (handler != null)
            {
                handler(this, eventArgs); 
            }

            // All subscribers share one args object, so the value left by the last one to run is
            // returned.
            return eventArgs.Continue;
        }

        private bool OnNativeContinueRead(IntPtr context)
        {
            // fire event
            AudioCDContinueEventArgs eventArgs = new AudioCDContinueEventArgs();
            eventArgs.Continue = true;

            var handler = OnContinueRead;
            if (handler != null)
            {
                handler(this, eventArgs);
            }

            return eventArgs.Continue;
        }

        /// <summary>
        /// Args are built only when someone has subscribed.
        /// </summary>
        private void OnNativeReadProgress(UInt32 current, UInt32 all, IntPtr context)
        {
            var handler = OnReadProgress;
            if (handler != null)
            {
                AudioCDProgressEventArgs eventArgs = new AudioCDProgressEventArgs();
                // The unsigned counters are cast to int; C# casts are unchecked by default, so a
                // value above int.MaxValue would show up as negative.
                eventArgs.Position = (int)current;
                eventArgs.All = (int)all;
                
                handler(this, eventArgs);
            }
        }

        private void OnNativeWriteProgress(UInt32 current, UInt32 all, IntPtr context)
        {
            var handler = OnWriteProgress;
            if (handler != null)
            {
                AudioCDProgressEventArgs eventArgs = new AudioCDProgressEventArgs();
                eventArgs.Position = (int)current;
                eventArgs.All = (int)all;

                handler(this, eventArgs);
            }
        }

        /// <summary>
        /// Forwards the native status value unchanged.
        /// </summary>
        private void OnNativeWriteStatus(AudioCDStatus status, IntPtr context)
        {
            var handler = OnWriteStatus;
            if (handler != null)
            {
                AudioCDStatusEventArgs eventArgs = new AudioCDStatusEventArgs();
                eventArgs.Status = status;
                
                handler(this, eventArgs);
            }
        }

        private void OnNativeReadStatus(AudioCDStatus status, IntPtr context)
        {
            var handler = OnReadStatus;
            if (handler != null)
            {
                AudioCDStatusEventArgs eventArgs = new AudioCDStatusEventArgs();
                eventArgs.Status = status;

                handler(this, eventArgs);
            }
        }

        /// <summary>
        /// trackIndex and percentWritten are passed through as received.
        /// </summary>
        private void OnNativeWriteTrack(int trackIndex, int percentWritten, IntPtr context)
        {
            var handler = OnWriteTrack;
            if (handler != null)
            {
                AudioCDTrackStatusEventArgs eventArgs = new AudioCDTrackStatusEventArgs();
                eventArgs.Track = trackIndex;
                eventArgs.PercentWritten = percentWritten;

                handler(this, eventArgs);
            }
        }

        #endregion
        #endregion
    }
}
