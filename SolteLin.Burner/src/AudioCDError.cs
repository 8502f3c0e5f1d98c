using System;

namespace SolteLin.Burner
{
    /// <summary>
    /// Specifies AudioCD class error codes
    /// </summary>
    public enum AudioCDError
    {
        /// <summary>
        /// Operation finished without errors.
        /// </summary>
        Success = 0x0,
        /// <summary>
        /// System error while executing requested operation. 
        /// Additional info may be provided by the operating system.
        /// This constant can be returned only by AudioCD.LastError.
        /// Replaced by ErrorFacility.
        /// </summary>
        [Obsolete("This constant can be returned only by AudioCD.LastError. Replaced by ErrorFacility")]
        SystemError = 0x1,
        /// <summary>
        /// Library internal error.
        /// </summary>
        InternalError = 0x2,

        /// <summary>
        /// Start of the class specific error codes.
        /// </summary>
        Start = 0x04000000,
        /// <summary>
        /// One or more parameters passed by the calling application may be outside of valid
        /// value range, 0 or NULL, or otherwise invalid for the called method or property.
        /// </summary>
        InvalidParameters = 0x04000001,
        /// <summary>
        /// Attempted to use the instance before the library has been set up
        /// using the exported setup() function.
        /// </summary>
        DeviceNotSet = 0x04000003,
        /// <summary>
        /// The input medium does not provide any data.
        /// </summary>
        NoInput = 0x04000004,
        /// <summary>
        /// The data to be written is larger than writable medium and does not fit.
        /// </summary>
        OutOfSpace = 0x04000005,
        /// <summary>
        /// The method was interrupted. This can happen by means of a callback
        /// or by break-on-signal handlers.
        /// </summary>
        Interrupted = 0x04000006,
        /// <summary>
        /// Input wav or mp3 file is invalid and cannot be read.
        /// </summary>
        InputError = 0x04000007,
        /// <summary>
        /// CDSession object is invalid.
        /// </summary>
        InvalidCDSession = 0x04000008,
        /// <summary>
        /// The track is invalid.
        /// </summary>
        InvalidTrack = 0x04000009,
        /// <summary>
        /// The address of a block to be retrieved is out of range.
        /// </summary>
        InvalidLba = 0x0400000a,
        /// <summary>
        /// The interface encountered a problem locating, reading, writing or accessing an output file.
        /// It is possible that the file is corrupted and its state is unpredictable.
        /// </summary>
        OutputError = 0x0400000b,

        /// <summary>
        /// End of the class specific error codes.
        /// </summary>
        End = 0x04FFFFFF
    }
}
