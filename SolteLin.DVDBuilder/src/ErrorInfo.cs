/*
 * Holds a managed copy of a native error's code, facility, hint and message. CopyFromNative fills
 * the fields from a native pointer. The builder keeps one instance and refills it on every Error
 * read, so Clone is the way to take a snapshot that later reads will not change. The constructor
 * is internal, so instances come only from this library.
 */
using System;
using UnmanagedData = System.IntPtr;

namespace SolteLin.DVDBuilder
{
    /***************************************************************************
	 * ErrorInfo
	 *
     ***************************************************************************/
    public class ErrorInfo : ICloneable
    {
        /***********************
        * properties
        *
        ***********************/
        public Int32 Code { get { return code; } internal set { code = value; } }
        public ErrorFacility Facility { get { return facility; } internal set { facility = value; } }
        public string Message { get { return msg; } internal set { msg = value; } }
        public string Hint { get { return hint; } internal set { hint = value; } }

        /***********************
        * methods
        *
        ***********************/
        public object Clone()
        {
            // A field-by-field copy. The values are an Int32, an enum and immutable strings, so
            // the clone does not change when the original is refilled.
            return new ErrorInfo()
            {
                Code = this.Code,
                Facility = this.Facility,
                Hint = this.Hint,
                Message = this.Message
            };
        }


        internal bool CopyFromNative(UnmanagedData nativeError)
        {
            // A zero pointer returns false and leaves all four values exactly as they were.
            if (System.IntPtr.Zero == nativeError)
                return false;

            Code = Native.ErrorInfo_code(nativeError);
            Facility = Native.ErrorInfo_facility(nativeError);
            Hint = Native.ErrorInfo_hint_helper(nativeError);
            Message = Native.ErrorInfo_message_helper(nativeError);
            return true;
        }

        /***********************
        * hidden construction
        * to make sure the user does not create an empty ErrorInfo
        * we hide the constructor from the user
        ***********************/
        internal ErrorInfo() {}

        /***********************
        * data members
        *
        ***********************/
        Int32 code;
        ErrorFacility facility;
        string msg;
        string hint;
    }
}
