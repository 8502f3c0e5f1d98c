using System;

namespace SolteLin.Burner
{
    /// <summary>
    /// Class used to read audio from CD-ROM.
    /// </summary>
    public class AudioOutput
    {
        /// <summary>
        /// This is set by ToNative. Keeping it in a field keeps the proxy reachable for as long as
        /// this AudioOutput is, after its callback has gone to native code.
        /// </summary>
        private StreamProxy _streamProxy = null;

        public AudioOutput()
        {}

        /// <summary>
        /// MemberwiseClone is shallow. The copy shares the same Stream and the same _streamProxy
        /// reference as the original.
        /// </summary>
        public virtual object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        ///  Getter / setter for the <see cref='SolteLin.Burner.AudioOutput.FilePath'/>.
        /// </summary>
        /// <remarks>
        ///  If the AudioOutput object does not contain a stream, this must be a valid file path 
        ///  for the ripped audio file to be written to.  You must also delete this path if it already 
        ///  exists.
        /// </remarks>
        public string FilePath { get; set; }

        /// <summary>
        ///  Getter / setter for the <see cref='SolteLin.Burner.AudioOutput.Storage'/>.
        /// </summary>
        /// <remarks>
        ///  If the AudioOutput object does not contain a stream, this should be AudioStorageType.Filename.  
        /// </remarks>
        public AudioStorageType Storage { get; set; }

        /// <summary>
        ///  Getter / setter for the audio source <see cref='System.IO.Stream'/>.
        /// </summary>
        /// <remarks>
        /// If this stream is set and is not null the output will be written to the 
        /// stream indicated by this field.
        /// </remarks>
        public System.IO.Stream Stream { get; set; }

        #region internal methods

        /// <summary>
        /// Every call creates a new native output and, when Stream is set, a new proxy that
        /// replaces the previous one.
        /// </summary>
        internal IntPtr ToNative()
        {
            IntPtr nativeOutput = NativeAPI.CreateAudioOutput();
            NativeAPI.AudioOutput_setFilePath(nativeOutput, FilePath);
            NativeAPI.AudioOutput_setStorageType(nativeOutput, Storage);

            // The stream callback is attached only when Stream is non-null. FilePath and Storage
            // are passed either way.
            if (Stream != null)
            {
                _streamProxy = new StreamProxy(Stream);
                NativeAPI.AudioOutput_setStream(nativeOutput, _streamProxy.NativeStreamCallback, IntPtr.Zero);
            }

            return nativeOutput;
        }

        #endregion
    }
}
