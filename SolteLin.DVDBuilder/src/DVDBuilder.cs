/*
 * Wraps a native DVD builder handle and exposes it as a managed object with properties, a Build
 * call and three events. The constructor creates the handle and registers a callback set whose
 * delegates turn native progress, status and continue notifications into OnProgress, OnStatus and
 * OnContinue events. Every property and Build first call CheckDisposed. Dispose or the finalizer
 * releases the handle once and sets it to zero, so any later use of those members throws
 * ObjectDisposedException.
 */
using System;
using System.Runtime.InteropServices;
using UnmanagedData = System.IntPtr;

namespace SolteLin.DVDBuilder
{
    /******************************************************************************
    * DVDBuilder class
    *
    ******************************************************************************/

    public class DVDBuilder : IDisposable
    {
        // holds error info
        private ErrorInfo _errorInfo = new ErrorInfo();
        // holds input data streams 
        private InputDataStreamFactoryProxy _inputDataStreamFactoryProxy = null;

        /************************
        * construction
        *
        ************************/
        public DVDBuilder()
        {
            // If the native call returns zero, isDisposed reports true, so every property and
            // Build throws from then on.
            _nativeRef = Native.dvdb_create_dvd_builder();
            // initialize callback to point to us
            _nativeCallback.Context = System.IntPtr.Zero;
            // The delegates are stored in the _nativeCallback field, which keeps them reachable
            // for as long as this builder is. The context is left zero because each delegate is
            // already bound to this instance.
            _nativeCallback.OnContinue = OnNativeContinue;
            _nativeCallback.OnProgress = OnNativeProgress;
            _nativeCallback.OnStatus = OnNativeStatus;
            // Registration comes after all three delegates are assigned, so native code is handed
            // the complete set.
            Native.DVDBuilder_setCallback(_nativeRef, _nativeCallback);
        }

        /************************
        * properties
        *
        ************************/

        // holds full path to the dvd project file
        public string ProjectFile
        {
            get
            {
                CheckDisposed();
                // The native string is converted to a managed string by the Util helper on each
                // read, so repeated reads give separate string instances.
                return Util.GetStringFromNative(Native.DVDBuilder_projectFile(_nativeRef));
            }
            set
            {
                CheckDisposed();
                Native.DVDBuilder_setProjectFile(_nativeRef, Util.GetNativeBytesFromString(value));
            }
        }

        // holds full path to the dvd project output folder
        public string OutputFolder
        {
            get
            {
                CheckDisposed();
                return Util.GetStringFromNative(Native.DVDBuilder_outputFolder(_nativeRef));
            }
            set
            { 
                CheckDisposed();
                Native.DVDBuilder_setOutputFolder(_nativeRef, Util.GetNativeBytesFromString(value)); 
            }
        }

        // handle errors
        public ErrorInfo Error
        {
            get
            {
                CheckDisposed();
                // The same _errorInfo instance is refilled on every read. If the native pointer is
                // zero, CopyFromNative leaves the earlier values in place. Callers that keep a
                // result across reads should Clone it.
                UnmanagedData error = Native.DVDBuilder_error(_nativeRef);
                _errorInfo.CopyFromNative(error);
                return _errorInfo;
            }
        }

        // provides an alternative method of providing input data streams using an input widh input data
        // stream factory
        public InputDataStreamFactory InputDataStreamFactory
        {
            set 
            {
                CheckDisposed();
                if (value == null)
                {
                    // Setting null clears both the managed proxy and the native factory, so native
                    // code can no longer call back into a released factory.
                    _inputDataStreamFactoryProxy = null;
                    Native.DVDBuilder_setInputDataStreamFactory(_nativeRef, null);
                }
                else
                {
                    // The proxy is held in a field so that it and its Create delegate stay
                    // reachable while native code holds the callback.
                    _inputDataStreamFactoryProxy = new InputDataStreamFactoryProxy(value);
                    Native.DVDBuilder_setInputDataStreamFactory(_nativeRef, _inputDataStreamFactoryProxy.NativeFactoryCallback);
                }
            }
        }

        // provides an alternative method of providing the project xml file in memory 
        public byte[] Project
        {
            set
            {
                CheckDisposed();
                // pin array
                GCHandle handle = GCHandle.Alloc(value, GCHandleType.Pinned);
                IntPtr address = handle.AddrOfPinnedObject();

                // set input native stream
                Native.DVDBuilder_setProject(_nativeRef, address, value.Length);

                // unpin
                handle.Free();
            }
        }

        /************************
        * methods
        *
        ************************/

        public bool Build()
        {
            CheckDisposed();
            // Returns the native result unchanged. Details of a failure are kept on the native
            // side and are read through the Error property.
            return Native.DVDBuilder_build(_nativeRef);
        }

        // event for progress
        public event EventHandler<DVDBuilderProgressEventArgs> OnProgress;

        // event for status changes
        public event EventHandler<DVDBuilderStatusEventArgs> OnStatus;

        // event invoked to check whether to continue the build process
        public event EventHandler<DVDBuilderContinueEventArgs> OnContinue;

        /************************
        * native callbacks
        *
        ************************/
        private void OnNativeProgress(int progress, IntPtr callbackParam)
        {
            // Copying the handler to a local means an unsubscribe between the null check and the
            // call cannot cause a NullReferenceException.
            EventHandler<DVDBuilderProgressEventArgs> handler = OnProgress;
            if (handler != null)
                handler(this, new DVDBuilderProgressEventArgs(progress));
        }

        private void OnNativeStatus(DVDBuilderStatus status, IntPtr callbackParam)
        {
            EventHandler<DVDBuilderStatusEventArgs> handler = OnStatus;
            if (handler != null)
                handler(this, new DVDBuilderStatusEventArgs(status));
        }

        /// <summary>
        /// With no subscribers this returns true, so the build goes on. With subscribers, the args
        /// start at Continue = true and whatever value the handlers leave is returned. For example,
        /// if one handler sets false and no later handler sets it back, native code receives false.
        /// </summary>
        private bool OnNativeContinue(IntPtr callbackParam)
        {
            EventHandler<DVDBuilderContinueEventArgs> handler = OnContinue;
            if (handler != null)
            {
                DVDBuilderContinueEventArgs arg = new DVDBuilderContinueEventArgs();
                handler(this, arg);
                return arg.Continue;
            }

            return true;
        }

        /************************
        * data members
        *
        ************************/
        private IntPtr _nativeRef;
        private Native.DVDBuilderCCallback _nativeCallback = new Native.DVDBuilderCCallback();

        
        /************************
        * dispose implementation
        *
        ************************/
        private bool isDisposed
        {
            get
            {
                // A zero handle is the only marker of disposal. Both the construction path and
                // DisposeNative rely on it.
                return System.IntPtr.Zero == _nativeRef;
            }
        }
        private void CheckDisposed()
        {
            if (isDisposed)
                throw new ObjectDisposedException(null);
        }
        private void DisposeNative()
        {
            if (isDisposed)
                return;
            // The handle is released once and then set to zero, which turns any repeated Dispose
            // or finalizer run into a no-op.
            Native.Reference_release(_nativeRef);
            _nativeRef = System.IntPtr.Zero;
        }

        /************************
        * IDisposable implementation
        *
        ************************/
        public void Dispose()
        {
            DisposeNative();
            // The native handle is already released, so the finalizer would have nothing left to
            // do.
            System.GC.SuppressFinalize(this);
        }
        
        ~DVDBuilder()
        {
            // This path releases the handle only when Dispose was never called.
            DisposeNative();
        }
    }
}
