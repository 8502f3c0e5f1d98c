using System;
using System.Linq;

namespace SolteLin.Burner
{
	/// <summary>
	/// Enumerates the recordable disc drive (CD, DVD or BD) devices on the system.
	/// </summary>
	public class DeviceEnumerator : IDisposable
	{
		/// <summary>
		/// Internal native reference.
		/// </summary>
		private IntPtr _nativeRef;

		/// <summary>
		/// One instance is reused by Error, so every read overwrites what earlier callers still
		/// hold.
		/// </summary>
		private ErrorInfo _errorInfo = new ErrorInfo();

		/// <summary>
		/// Prevents a default instance of the <see cref="DeviceEnumerator"/> class from being created.
		/// </summary>
		private DeviceEnumerator()
		{
		}

		#region Private methods

		/// <summary>
		/// Gets a value indicating whether this instance is disposed.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is disposed; otherwise, <c>false</c>.
		/// </value>
		private Boolean isDisposed
		{
			get
			{
				// A zero handle means disposed, so an instance whose native reference was never
				// set behaves as disposed and every public member throws.
				if (IntPtr.Zero == _nativeRef)
					return true;

				return false;
			}
		}

		/// <summary>
		/// Checks the disposed.
		/// </summary>
		/// <exception cref="System.ObjectDisposedException"></exception>
		private void CheckDisposed()
		{
			if (isDisposed)
				throw new ObjectDisposedException(null);
		}

		/// <summary>
		/// Disposes the native.
		/// </summary>
		private void DisposeNative()
		{
			// Makes release idempotent: repeated Dispose calls, or Dispose followed by the
			// finalizer, free the native enumerator only once.
			if (isDisposed)
				return;

			NativeAPI.DeviceEnum_release(_nativeRef);
			// Zeroing after release is what marks the instance disposed; without it later calls
			// would pass a freed handle to native code.
			_nativeRef = IntPtr.Zero;
		}

		#endregion

		#region IDisposable interface

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			// Dispose Native
			DisposeNative();

			// Suppress Finalize (Already Disposed)
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Finalizes an instance of the <see cref="DeviceEnumerator"/> class.
		/// </summary>
		~DeviceEnumerator()
		{
			// Release Native
			DisposeNative();
		}

		#endregion

		/// <summary>
		/// Internal native reference.
		/// </summary>
		internal IntPtr NativeRef
		{
			get { return _nativeRef; }
			// Assigning does not release the handle being replaced; only the handle held at
			// dispose time is released.
			set { _nativeRef = value; }
		}

		/// <summary>
		/// Create a new instance from native.
		/// </summary>
		/// <param name="nativeDeviceEnumerator">The native device enumerator.</param>
		/// <returns></returns>
		internal static DeviceEnumerator FromNative(IntPtr nativeDeviceEnumerator)
		{
			// A zero native handle yields null instead of an instance that would already count as
			// disposed.
			if (nativeDeviceEnumerator == IntPtr.Zero)
				return null;

			DeviceEnumerator devenum = new DeviceEnumerator();
			devenum.NativeRef = nativeDeviceEnumerator;

			return devenum;
		}


		#region Public methods

		/// <summary>
		/// Get error code and error message from the last operation on this device enumerator.
		/// </summary>
		/// <returns></returns>
		public ErrorInfo Error
		{
			get
			{
				CheckDisposed();

				// The error is read fresh from native on every access and copied into the shared
				// instance.
				IntPtr nativeError = NativeAPI.DeviceEnum_error(_nativeRef);

				_errorInfo.CopyFromNative(nativeError);

				return _errorInfo;
			}
		}

		/// <summary>
		/// Returns the number of recordable drive devices found on the system.
		/// </summary>
		/// <returns></returns>
		public Int32 Count
		{
			get
			{
				CheckDisposed();
				return NativeAPI.DeviceEnum_count(_nativeRef);
			}
		}

		/// <summary>
		/// Creates the device for device at index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns></returns>
		public Device CreateDevice(Int32 index)
		{
			// Defaults to non-exclusive access.
			return CreateDevice(index, false);
		}

		/// <summary>
		/// Creates the device.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="exclusiveAccess">if set to <c>true</c> [exclusive access].</param>
		/// <returns></returns>
		public Device CreateDevice(Int32 index, Boolean exclusiveAccess)
		{
			CheckDisposed();
			IntPtr nativeDevice = NativeAPI.DeviceEnum_createDevice(_nativeRef, index, exclusiveAccess);

			// Failure is reported as null, not as an exception.
			if (nativeDevice == IntPtr.Zero)
				return null;

			return Device.FromNative(nativeDevice);
		}

		/// <summary>
		/// Name displayed at Windows Eject Hardware dialog box.
		/// </summary>
		/// <value>
		/// The caller name.
		/// </value>
		public String CallerName
		{
			get
			{
				CheckDisposed();
				return NativeAPI.DeviceEnum_callerNameString(_nativeRef);
			}
			set
			{
				CheckDisposed();
				NativeAPI.DeviceEnum_setCallerName(_nativeRef, value);
			}
		}

		/// <summary>
		/// Creates the device from system path.
		/// </summary>
		/// <param name="systemPath">The system path.</param>
		/// <returns></returns>
		public Device CreateDeviceFromSystemPath(String systemPath)
		{
			return CreateDeviceFromSystemPath(systemPath, false);
		}

		/// <summary>
		/// Creates the device from system path.
		/// </summary>
		/// <param name="systemPath">The system path.</param>
		/// <param name="exclusiveAccess">if set to <c>true</c> [exclusive access].</param>
		/// <returns></returns>
		public Device CreateDeviceFromSystemPath(String systemPath, Boolean exclusiveAccess)
		{
			CheckDisposed();
			IntPtr nativeDevice = NativeAPI.DeviceEnum_createDeviceFromSystemPath(_nativeRef, systemPath, exclusiveAccess);

			if (nativeDevice == IntPtr.Zero)
				return null;

			return Device.FromNative(nativeDevice);
		}

		#endregion
	}
}
