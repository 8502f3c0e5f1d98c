using System;
using System.IO;

namespace SolteLin.Burner
{
    /// <summary>
    /// <b>AudioInput</b> represents an audio source that can be used with SolteLin Burner objects, 
    /// such as <see cref='SolteLin.Burner.AudioCD'/>. It consists of PCM data, for example
    /// Wav data.  For Wav data the output should contain the 44 byte wav header.
    /// </summary>
    /// <remarks>
    /// If MinTrackLength is set to true, only the user set length, due to start or end frame settings,
    /// of the input gets written to disc.  If the track length is less than 4 seconds this method will
    /// set the input from size 0 to 4 seconds, due to Red Book compatibility.  If the MinTrackLength 
    /// is set to false the length calculation will be done trough even if the track length is less 
    /// than 4 seconds. The default value for MinTrackLength is true.
    /// </remarks>
    public class AudioInput : ICloneable 
    {
       
        /// <summary>
        /// The defaults cover the whole input: start at frame 0, and -1 for EndFrame and
        /// FullLength, which means the end of the input.
        /// </summary>
        private int _startFrame = 0;
        private int _endFrame = -1;
        private int _fullLength = -1;
        private bool _forceMinTrackLength = true;
    
        /// <summary>
        /// This is set by ToNative. Holding it in a field keeps the proxy reachable for as long as
        /// this AudioInput is, after its callback has been handed to native code.
        /// </summary>
        private StreamProxy _streamProxy = null;

        public AudioInput()
        {}

        /// <summary>
        /// This copies the settings member by member. The Stream reference is shared with the
        /// original, not copied, and _streamProxy is left null, so the clone builds its own proxy
        /// when ToNative runs.
        /// </summary>
        public virtual object Clone()
        {
            AudioInput input = new AudioInput();
            input.StartFrame = this.StartFrame;
            input.EndFrame = this.EndFrame;
            input.FullLength = this.FullLength;
            input.FilePath = this.FilePath;
            input.ForceMinTrackLength = this.ForceMinTrackLength;
            input.Storage = this.Storage;
            input.AudioFormat = this.AudioFormat;
            input.Stream = this.Stream;

            return input;
        }
        
        /// <summary>
        ///  Getter / setter for the start frame of an input.  Must be non-negative.
        /// </summary>
        /// <remarks>
        ///  If the start frame is the end of the input it will be set to the previous frame.  If
        ///  the AudioInput object contains a stream, set the start frame to its beginning.
        /// </remarks>
        public int StartFrame
        {
            get { return _startFrame; }
            set
            {
                // A negative value is ignored without error, and the previous start frame stays in
                // place.
                if (value >= 0)
                {
                    _startFrame = value; 
                }
            }
        }

        /// <summary>
        ///  Getter / setter for the end frame of an input.  Must be non-negative or -1.
        /// </summary>
        /// <remarks>
        ///  If the end frame is the end or index values are less than the start frame. they're 
        ///  clamped to the last frame. If the AudioInput object contains a stream, set the end 
        ///  frame to its end. If the value is set to -1 this indicates the end of the file, and 
        ///  will be set automatically at time of burning.
        /// </remarks>
        public int EndFrame
        {
            get { return _endFrame; }
            set 
            {
                // Values below -1 are ignored. Exactly -1 is accepted and means the end of the
                // input.
                if (value >= -1)
                {
                    _endFrame = value;
                }
            }
        }

        /// <summary>
        ///  Getter / setter for the full length of an input.  Must be non-negative or -1.
        /// </summary>
        /// <remarks>
        ///  If the value is set to -1 this indicates the end of the file, and will be set 
        ///  automatically at time of burning.
        /// </remarks>
        public int FullLength
        {
            get { return _fullLength; }
            set 
            {
                // This is the same rule as EndFrame: -1 or any non-negative value is stored, and
                // other negatives are dropped.
                if (value >= 0 || value == -1)
                {
                    _fullLength = value;
                }
            }
        }

        /// <summary>
        ///  Getter / setter for the <see cref='SolteLin.Burner.AudioInput.FilePath'/>.
        /// </summary>
        /// <remarks>
        ///  If the AudioInput object does not contain a stream set the <see cref='SolteLin.Burner.AudioInput.StartFrame'/> 
        ///  and <see cref='SolteLin.Burner.AudioInput.EndFrame'/> to the file size of the audio file, where the header 
        ///  size is in bytes.
        ///  
        ///  For Wav data the output should contain the 44 byte wav header.
        /// </remarks>
        public string FilePath { get; set; }

        /// <summary>
        ///  Getter / setter for the <see cref='SolteLin.Burner.AudioInput.Storage'/>.
        /// </summary>
        /// <remarks>
        ///  AudioStorageType.Filename should be used for audio files.
        /// </remarks>
        public AudioStorageType Storage { get; set; }

        /// <summary>
        ///  Getter / setter for the audio source <see cref='System.IO.Stream'/>.
        /// </summary>
        /// <remarks>
        /// If this stream is set and is not null and <see cref='SolteLin.Burner.AudioInput.Storage'/>
        /// member is set to <see cref='SolteLin.Burner.AudioStorageType.Stream'/>, the AudioInput will 
        /// be read from this stream.
        /// </remarks>
        public System.IO.Stream Stream { get; set; }

        /// <summary>
        ///  Getter / setter for the <see ref="SolteLin.Burner.PCMAudioFormat"/>. 
        /// </summary>
        public PCMAudioFormat AudioFormat { get; set; }

        /// <summary>
        ///  Getter / setter for the ForceMinTrackLength. 
        /// </summary>
        public bool ForceMinTrackLength
        { 
            get { return _forceMinTrackLength; } 
            set { _forceMinTrackLength = value; } 
        }

        #region internal methods

        /// <summary>
        /// Every call creates a new native input. When Stream is set, it also creates a new
        /// StreamProxy, which replaces any proxy an earlier call left in _streamProxy.
        /// </summary>
        internal IntPtr ToNative()
        {
            IntPtr nativeInput = NativeAPI.CreateAudioInput();
            NativeAPI.AudioInput_setStartFrame(nativeInput, StartFrame);
            NativeAPI.AudioInput_setEndFrame(nativeInput, EndFrame);
            NativeAPI.AudioInput_setFilePath(nativeInput, FilePath);
            NativeAPI.AudioInput_setFormat(nativeInput, AudioFormat);
            NativeAPI.AudioInput_setStorageType(nativeInput, Storage);
            NativeAPI.AudioInput_setForceMinTrackLength(nativeInput, ForceMinTrackLength);
            NativeAPI.AudioInput_setFullLength(nativeInput, FullLength);

            // The stream callback is attached only when Stream is non-null, whatever Storage says.
            // FilePath and Storage are still passed above.
            if (Stream != null)
            {
                _streamProxy = new StreamProxy(Stream);
                // IntPtr.Zero is passed as the callback's context value.
                NativeAPI.AudioInput_setStream(nativeInput, _streamProxy.NativeStreamCallback, IntPtr.Zero);
            }

            return nativeInput;
        }

        #endregion
    }
}
