using System;

namespace SolteLin.Burner
{
    /// <summary>
    /// Information about any error that might occur during libray operation.
    /// </summary>
    public class ErrorInfo : System.ICloneable
    {
        private int code;
        private ErrorFacility facility;
        private string msg;

        /// <summary>
        /// Fields start at their defaults: code 0, which means success, and a null message until
        /// one is assigned.
        /// </summary>
        internal ErrorInfo()
        {
        }

        /// <summary>
        /// Error code. 0 is success (no error).
        /// </summary>
        public int Code
        {
            get { return code; }
            internal set { code = value; }
        }

        /// <summary>
        /// Error facility
        /// </summary>
        public ErrorFacility Facility
        {
            get { return facility; }
            internal set { facility = value; }
        }

        /// <summary>
        /// Descriptive unlocalized message about the error.
        /// </summary>
        public string Message
        {
            get { return msg; }
            internal set { msg = value; }
        }

        #region ICloneable

        /// <summary>
        /// Creates a copy of the error info object. Can be used to store error information permanently.
        /// </summary>
        public object Clone()
        {
            // A shallow copy is enough because the copied values are an int, an enum and an
            // immutable string.
            return new ErrorInfo() { Code = Code, Facility = Facility, Message = Message };
        }

        #endregion

        /// <summary>
        /// Returns false and leaves the current values untouched when the pointer is zero. On true,
        /// all three values are overwritten from the native error.
        /// </summary>
        internal bool CopyFromNative(IntPtr nativeError)
        {
            if (System.IntPtr.Zero == nativeError)
            {
                return false;
            }

            Code = NativeAPI.ErrorInfo_code(nativeError);
            Facility = NativeAPI.ErrorInfo_facility(nativeError);
            Message = NativeAPI.ErrorInfo_messageString(nativeError);

            return true;

        }
    }
}
