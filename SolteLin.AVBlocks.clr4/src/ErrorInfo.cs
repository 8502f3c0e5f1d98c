using System;

namespace SolteLin.AVBlocks
{
	/// <summary>
	/// An ErrorInfo instance contains error details.
	/// It has no concept of errors by itself, 
	/// it just stores the information.
	/// </summary>
	public class ErrorInfo : ICloneable
    {
		/// <summary>
		/// Creates a new ErrorInfo instance .
		/// </summary>
        public ErrorInfo() { }

        int code;
		/// <summary>
		/// Gets or sets the error code.
		/// </summary>
        public int Code
        {
            get { return code; }
            set { code = value; }
        }

        ErrorFacility facility;
		/// <summary>
		/// Gets or sets the error error facility.
		/// </summary>
        public ErrorFacility Facility
        {
            get { return facility; }
            set { facility = value; }
        }

        string msg;
		/// <summary>
		/// Gets or sets the error message string associated with the current instance of ErrorInfo.
		/// </summary>
        public string Message
        {
            get { return msg; }
            set { msg = value; }
        }

        string hint;
		/// <summary>
		/// Gets or sets the hint string associated with the current instance of ErrorInfo.
		/// </summary>
        public string Hint
        {
            get { return hint; }
            set { hint = value; }
        }

        string block;
		/// <summary>
		/// Gets or sets the block string associated with the current instance of ErrorInfo.
		/// </summary>
        public string Block
        {
            get { return block; }
            set { block = value; }
        }

        /// <summary>
        /// A field-by-field copy is enough here. The only reference fields are strings, which .NET
        /// never modifies in place.
        /// </summary>
        public object Clone()
        {
            return new ErrorInfo
            {
                Code = this.Code,
                Facility = this.Facility,
                Hint = this.Hint,
                Message = this.Message,
                Block = this.Block
            };
        }

        /// <summary>
        /// On a zero pointer it returns false and keeps the current values. Otherwise all five
        /// properties are overwritten, with no immutability check.
        /// </summary>
        internal bool CopyFromNative(IntPtr nativeError)
        {
            if (IntPtr.Zero == nativeError)
                return false;

            Code = Native.ErrorInfo_code(nativeError);
            Facility = Native.ErrorInfo_facility(nativeError);
            Block = Native.ErrorInfo_blockString(nativeError);
            Hint = Native.ErrorInfo_hintString(nativeError);
            Message = Native.ErrorInfo_messageString(nativeError);
            return true;
        }
    }
}
