using System;
using System.Linq;

namespace SolteLin.Burner
{
	/// <summary>
	/// Event Arguments for the DiscCopy.OnProgress event.
	/// </summary>
	public class DiscCopyProgressEventArgs : EventArgs
	{
		/// <summary>
		/// Gets the position.
		/// </summary>
		/// <value>
		/// The position.
		/// </value>
		public int Position { get; internal set; }

		/// <summary>
		/// Gets all.
		/// </summary>
		/// <value>
		/// All.
		/// </value>
		public int All { get; internal set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="DiscCopyProgressEventArgs"/> class.
		/// </summary>
		/// <param name="position">The position.</param>
		/// <param name="all">All.</param>
		internal DiscCopyProgressEventArgs(int position, int all)
		{
			// The values come from OnNativeProgress, which casts them from uint, so they can be
			// negative.
			Position = position;
			All = all;
		}
	}

	/// <summary>
	/// Event arguments for the DiscCopy.OnContinueCopy event.
	/// </summary>
	public class DiscCopyContinueCopyEventArgs : EventArgs
	{
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="DiscCopyContinueCopyEventArgs"/> is continue.
		/// </summary>
		/// <value>
		///   <c>true</c> if continue; otherwise, <c>false</c>.
		/// </value>
		public bool Continue { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="DiscCopyContinueCopyEventArgs"/> class.
		/// </summary>
		internal DiscCopyContinueCopyEventArgs()
		{
			// Defaults to true so a handler that does not set Continue lets the copy go on.
			Continue = true;
		}
	}

	/// <summary>
	/// Event arguments for the DiscCopy.OnStatus event.
	/// </summary>
	public class DiscCopyStatusEventArgs : EventArgs
	{
		/// <summary>
		/// Gets the status.
		/// </summary>
		/// <value>
		/// The status.
		/// </value>
		public DiscCopyStatus Status { get; internal set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="DiscCopyStatusEventArgs"/> class.
		/// </summary>
		/// <param name="status">The status.</param>
		internal DiscCopyStatusEventArgs(DiscCopyStatus status)
		{
			Status = status;
		}
	}

	/// <summary>
	/// Event arguments for the DiscCopy.OnTrackStatus event.
	/// </summary>
	public class DiscCopyTrackStatusEventArgs : EventArgs
	{
		/// <summary>
		/// Gets the track.
		/// </summary>
		/// <value>
		/// The track.
		/// </value>
		public Int32 Track { get; internal set; }

		/// <summary>
		/// Gets the percent.
		/// </summary>
		/// <value>
		/// The percent.
		/// </value>
		public Int32 Percent { get; internal set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="DiscCopyTrackStatusEventArgs"/> class.
		/// </summary>
		/// <param name="track">The track.</param>
		/// <param name="percent">The percent.</param>
		internal DiscCopyTrackStatusEventArgs(Int32 track, Int32 percent)
		{
			Track = track;
			Percent = percent;
		}
	}

	/// <summary>
	/// Managing the copying of an optical (CD, DVD or BD) source media to an image file or to a destination media.
	/// </summary>
	public class DiscCopy
	{
		/// <summary>
		/// Callback for Disc Copy
		/// </summary>
		private NativeAPI.DiscCopyCallback_C _nativeCallback;

		/// <summary>
		/// Gets the error device.
		/// </summary>
		/// <value>
		/// The error device.
		/// </value>
		private Device _errorDevice;

		/// <summary>
		/// Gets or sets the simulate write.
		/// </summary>
		/// <value>
		/// The simulate write.
		/// </value>
		private bool _simulateWrite;
		/// <summary>
		/// Gets or sets the delete image after burn.
		/// </summary>
		/// <value>
		/// The delete image after burn.
		/// </value>
		private bool _deleteImageAfterBurn;

		/// <summary>
		/// Holds the last general error that occurred
		/// </summary>
		private ErrorInfo _errorInfo = new ErrorInfo();

		/// <summary>
		/// The callback struct is built once and registered on every native object made by
		/// CreateNativeDiscCopy; the field keeps its delegates reachable.
		/// </summary>
		public DiscCopy()
		{
			// setup callbacks
			_nativeCallback = new NativeAPI.DiscCopyCallback_C();
			_nativeCallback.onContinueCopy = new NativeAPI.DiscCopyCallback_onContinueCopy(OnNativeContinueCopy);
			_nativeCallback.onProgress = new NativeAPI.DiscCopyCallback_onProgress(OnNativeProgress);
			_nativeCallback.onStatus = new NativeAPI.DiscCopyCallback_onStatus(OnNativeStatus);
			_nativeCallback.onTrackStatus = new NativeAPI.DiscCopyCallback_onTrackStatus(OnNativeTrackStatus);
		}

		#region DelegateCallbacks

		/// <summary>
		/// This event will be called throughout the burn process if an event handler is attached.
		/// It allows for the DiscCopy to be aborted by the callback application by setting
		/// ContinueCopy.Continue to false in the event handler.
		/// </summary>
		public event EventHandler<DiscCopyContinueCopyEventArgs> OnContinueCopy;

		public event EventHandler<DiscCopyProgressEventArgs> OnProgress;
		public event EventHandler<DiscCopyStatusEventArgs> OnStatus;
		public event EventHandler<DiscCopyTrackStatusEventArgs> OnTrackStatus;
		#endregion

		/// <summary>
		/// Gets or sets the simulate write.
		/// </summary>
		/// <value>
		/// The simulate write.
		/// </value>
		public bool SimulateWrite
		{
			get { return _simulateWrite; }
			// Read only in CreateNativeDiscCopy, so a change does not affect an operation already
			// running.
			set { _simulateWrite = value; }
		}

		/// <summary>
		/// Gets or sets the delete image after burn.
		/// </summary>
		/// <value>
		/// The delete image after burn.
		/// </value>
		public bool DeleteImageAfterBurn
		{
			get { return _deleteImageAfterBurn; }
			// Read only in CreateNativeDiscCopy, so a change applies from the next operation on.
			set { _deleteImageAfterBurn = value; }
		}

		/// <summary>
		/// Creates the image from CD.
		/// </summary>
		/// <param name="imageFile">The image file.</param>
		/// <param name="sourceDevice">The source device.</param>
		/// <returns></returns>
		public bool CreateImageFromCD(String imageFile, Device sourceDevice)
		{
			// Reads with CdFullRaw unless a method is given.
			return CreateImageFromCD(imageFile, sourceDevice, CDCopyReadMethod.CdFullRaw);
		}

		/// <summary>
		/// Creates the image from CD.
		/// </summary>
		/// <param name="imageFile">The image file.</param>
		/// <param name="sourceDevice">The source device.</param>
		/// <param name="readMethod">The read method.</param>
		/// <returns></returns>
		public bool CreateImageFromCD(String imageFile, Device sourceDevice, CDCopyReadMethod readMethod)
		{
			IntPtr nativeSourceDevice = IntPtr.Zero;
			if (null != sourceDevice) { nativeSourceDevice = sourceDevice.NativeRef; }

			// Each operation uses its own native object, created with the current settings and
			// released before returning, so nothing native outlives the call.
			IntPtr nativeCopy = CreateNativeDiscCopy();
			bool success = NativeAPI.DiscCopy_createImageFromCD(nativeCopy, imageFile, nativeSourceDevice,
				readMethod);

			// Error and error device are read before the release below, while the handle is still
			// valid.
			UpdateError(nativeCopy);
			// Only the source is passed, so only the source device can be reported as the error
			// device.
			UpdateErrorDevice(nativeCopy, sourceDevice);

			NativeAPI.DiscCopy_release(nativeCopy);
			return success;
		}

		/// <summary>
		/// Writes the image to CD.
		/// </summary>
		/// <param name="destinationDevice">The destination device.</param>
		/// <param name="imageFile">The image file.</param>
		/// <returns></returns>
		public bool WriteImageToCD(Device destinationDevice, String imageFile)
		{
			// Writes with CdFullRaw unless a method is given.
			return WriteImageToCD(destinationDevice, imageFile, CDCopyWriteMethod.CdFullRaw);
		}

		/// <summary>
		/// Writes the image to CD.
		/// </summary>
		/// <param name="destinationDevice">The destination device.</param>
		/// <param name="imageFile">The image file.</param>
		/// <param name="writeMethod">The write method.</param>
		/// <returns></returns>
		public bool WriteImageToCD(Device destinationDevice, String imageFile, CDCopyWriteMethod writeMethod)
		{
			IntPtr nativeDestinationDevice = IntPtr.Zero;
			if (null != destinationDevice) { nativeDestinationDevice = destinationDevice.NativeRef; }

			IntPtr nativeCopy = CreateNativeDiscCopy();
			bool success = NativeAPI.DiscCopy_writeImageToCD(nativeCopy, nativeDestinationDevice, imageFile, writeMethod);

			UpdateError(nativeCopy);
			// An image write has no source device, so only the destination can be reported.
			UpdateErrorDevice(nativeCopy, null, destinationDevice);

			NativeAPI.DiscCopy_release(nativeCopy);
			return success;
		}

		/// <summary>
		/// Copies the CD.
		/// </summary>
		/// <param name="destinationDevice">The destination device.</param>
		/// <param name="sourceDevice">The source device.</param>
		/// <returns></returns>
		public bool CopyCD(Device destinationDevice, Device sourceDevice)
		{
			// Defaults are temporary files on and CdFullRaw for both reading and writing.
			return CopyCD(destinationDevice, sourceDevice, true, CDCopyReadMethod.CdFullRaw, CDCopyWriteMethod.CdFullRaw);
		}

		/// <summary>
		/// Copies the CD.
		/// </summary>
		/// <param name="destinationDevice">The destination device.</param>
		/// <param name="sourceDevice">The source device.</param>
		/// <param name="useTemporaryFiles">if set to <c>true</c> [use temporary files].</param>
		/// <param name="readMethod">The read method.</param>
		/// <param name="writeMethod">The write method.</param>
		/// <returns></returns>
		public bool CopyCD(Device destinationDevice, Device sourceDevice, Boolean useTemporaryFiles, CDCopyReadMethod readMethod,
			CDCopyWriteMethod writeMethod)
		{
			IntPtr nativeSourceDevice = IntPtr.Zero;
			if (null != sourceDevice) { nativeSourceDevice = sourceDevice.NativeRef; }

			IntPtr nativeDestinationDevice = IntPtr.Zero;
			if (null != destinationDevice) { nativeDestinationDevice = destinationDevice.NativeRef; }

			IntPtr nativeCopy = CreateNativeDiscCopy();
			bool success = NativeAPI.DiscCopy_copyCD(nativeCopy, nativeDestinationDevice, nativeSourceDevice, useTemporaryFiles,
				readMethod, writeMethod);

			UpdateError(nativeCopy);
			// If both arguments are the same device, a failure on it is reported as the source.
			UpdateErrorDevice(nativeCopy, sourceDevice, destinationDevice);

			NativeAPI.DiscCopy_release(nativeCopy);
			return success;
		}

		/// <summary>
		/// Creates the image from DVD.
		/// </summary>
		/// <param name="imageFile">The image file.</param>
		/// <param name="sourceDevice">The source device.</param>
		/// <returns></returns>
		public bool CreateImageFromDVD(String imageFile, Device sourceDevice)
		{
			IntPtr nativeSourceDevice = IntPtr.Zero;
			if (null != sourceDevice) { nativeSourceDevice = sourceDevice.NativeRef; }

			IntPtr nativeCopy = CreateNativeDiscCopy();
			bool success = NativeAPI.DiscCopy_createImageFromDVD(nativeCopy, imageFile, nativeSourceDevice);

			UpdateError(nativeCopy);
			UpdateErrorDevice(nativeCopy, sourceDevice, null);

			NativeAPI.DiscCopy_release(nativeCopy);
			return success;
		}

		/// <summary>
		/// Writes the image to DVD.
		/// </summary>
		/// <param name="destinationDevice">The destination device.</param>
		/// <param name="imageFile">The image file.</param>
		/// <returns></returns>
		public bool WriteImageToDVD(Device destinationDevice, String imageFile)
		{
			IntPtr nativeDestinationDevice = IntPtr.Zero;
			if (null != destinationDevice) { nativeDestinationDevice = destinationDevice.NativeRef; }

			IntPtr nativeCopy = CreateNativeDiscCopy();
			bool success = NativeAPI.DiscCopy_writeImageToDVD(nativeCopy, nativeDestinationDevice, imageFile);

			UpdateError(nativeCopy);
			UpdateErrorDevice(nativeCopy, null, destinationDevice);

			NativeAPI.DiscCopy_release(nativeCopy);
			return success;
		}

		/// <summary>
		/// Copies the DVD.
		/// </summary>
		/// <param name="destinationDevice">The destination device.</param>
		/// <param name="sourceDevice">The source device.</param>
		/// <returns></returns>
		public bool CopyDVD(Device destinationDevice, Device sourceDevice)
		{
			// Temporary files are used unless the caller turns them off.
			return CopyDVD(destinationDevice, sourceDevice, true);
		}

		/// <summary>
		/// Copies the DVD.
		/// </summary>
		/// <param name="destinationDevice">The destination device.</param>
		/// <param name="sourceDevice">The source device.</param>
		/// <param name="useTemporaryFiles">if set to <c>true</c> [use temporary files].</param>
		/// <returns></returns>
		public bool CopyDVD(Device destinationDevice, Device sourceDevice, Boolean useTemporaryFiles)
		{
			IntPtr nativeSourceDevice = IntPtr.Zero;
			if (null != sourceDevice) { nativeSourceDevice = sourceDevice.NativeRef; }

			IntPtr nativeDestinationDevice = IntPtr.Zero;
			if (null != destinationDevice) { nativeDestinationDevice = destinationDevice.NativeRef; }

			IntPtr nativeCopy = CreateNativeDiscCopy();
			bool success = NativeAPI.DiscCopy_copyDVD(nativeCopy, nativeDestinationDevice, nativeSourceDevice, useTemporaryFiles);

			UpdateError(nativeCopy);
			UpdateErrorDevice(nativeCopy, sourceDevice, destinationDevice);

			NativeAPI.DiscCopy_release(nativeCopy);
			return success;
		}

		/// <summary>
		/// Creates the image from BD.
		/// </summary>
		/// <param name="imageFile">The image file.</param>
		/// <param name="sourceDevice">The source device.</param>
		/// <returns></returns>
		public bool CreateImageFromBD(String imageFile, Device sourceDevice)
		{
			IntPtr nativeSourceDevice = IntPtr.Zero;
			if (null != sourceDevice) { nativeSourceDevice = sourceDevice.NativeRef; }

			IntPtr nativeCopy = CreateNativeDiscCopy();
			bool success = NativeAPI.DiscCopy_createImageFromBD(nativeCopy, imageFile, nativeSourceDevice);

			UpdateError(nativeCopy);
			UpdateErrorDevice(nativeCopy, sourceDevice, null);

			NativeAPI.DiscCopy_release(nativeCopy);
			return success;
		}

		/// <summary>
		/// Writes the image to BD.
		/// </summary>
		/// <param name="destinationDevice">The destination device.</param>
		/// <param name="imageFile">The image file.</param>
		/// <returns></returns>
		public bool WriteImageToBD(Device destinationDevice, String imageFile)
		{
			IntPtr nativeDestinationDevice = IntPtr.Zero;
			if (null != destinationDevice) { nativeDestinationDevice = destinationDevice.NativeRef; }

			IntPtr nativeCopy = CreateNativeDiscCopy();
			bool success = NativeAPI.DiscCopy_writeImageToBD(nativeCopy, nativeDestinationDevice, imageFile);

			UpdateError(nativeCopy);
			UpdateErrorDevice(nativeCopy, null, destinationDevice);

			NativeAPI.DiscCopy_release(nativeCopy);
			return success;
		}

		/// <summary>
		/// Copies the BD.
		/// </summary>
		/// <param name="destinationDevice">The destination device.</param>
		/// <param name="sourceDevice">The source device.</param>
		/// <returns></returns>
		public bool CopyBD(Device destinationDevice, Device sourceDevice)
		{
			// Temporary files are used unless the caller turns them off.
			return CopyBD(destinationDevice, sourceDevice, true);
		}

		/// <summary>
		/// Copies the BD.
		/// </summary>
		/// <param name="destinationDevice">The destination device.</param>
		/// <param name="sourceDevice">The source device.</param>
		/// <param name="useTemporaryFiles">if set to <c>true</c> [use temporary files].</param>
		/// <returns></returns>
		public bool CopyBD(Device destinationDevice, Device sourceDevice, Boolean useTemporaryFiles)
		{
			IntPtr nativeSourceDevice = IntPtr.Zero;
			if (null != sourceDevice) { nativeSourceDevice = sourceDevice.NativeRef; }

			IntPtr nativeDestinationDevice = IntPtr.Zero;
			if (null != destinationDevice) { nativeDestinationDevice = destinationDevice.NativeRef; }

			IntPtr nativeCopy = CreateNativeDiscCopy();
			bool success = NativeAPI.DiscCopy_copyBD(nativeCopy, nativeDestinationDevice, nativeSourceDevice, useTemporaryFiles);

			UpdateError(nativeCopy);
			UpdateErrorDevice(nativeCopy, sourceDevice, destinationDevice);

			NativeAPI.DiscCopy_release(nativeCopy);
			return success;
		}

		/// <summary>
		/// Gets error code and error message from the last operation on this object.
		/// </summary>
		/// <returns></returns>
		public ErrorInfo Error
		{
			get
			{
				// Before any operation this is a default ErrorInfo; afterwards it is replaced by a
				// new instance for each operation.
				return _errorInfo;
			}
		}

		/// <summary>
		/// Gets the device that caused the last error. If this value was set, the application
		/// should detect that devices io-status and show a repair dialog (IODevice.ShowRepairDialog).
		/// </summary>
		/// <returns></returns>
		public Device ErrorDevice
		{
			get
			{
				// Null before any operation, and after one whose failing device matches neither
				// argument.
				return _errorDevice;
			}
		}

		/// <summary>
		/// Creates the native disc copy.
		/// </summary>
		/// <returns></returns>
		private IntPtr CreateNativeDiscCopy()
		{
			// Settings are copied at creation, so SimulateWrite and DeleteImageAfterBurn take
			// effect only for operations started after they are set.
			IntPtr nativeObject = NativeAPI.CreateDiscCopy();

			NativeAPI.DiscCopy_setSimulateBurn(nativeObject, _simulateWrite);
			NativeAPI.DiscCopy_setDeleteImageAfterBurn(nativeObject, _deleteImageAfterBurn);

			// Because the same struct is registered each time, events from every operation arrive
			// through the same four events of this instance.
			NativeAPI.DiscCopy_setCallback(nativeObject, _nativeCallback);

			return nativeObject;
		}

		/// <summary>
		/// Updates the error.
		/// </summary>
		/// <param name="nativeDiscCopy">The native disc copy.</param>
		private void UpdateError(IntPtr nativeDiscCopy)
		{
			// A new instance rather than a reset, so an ErrorInfo returned earlier by Error keeps
			// its old values.
			_errorInfo = new ErrorInfo();
			// Preset to success so that a zero handle leaves a success result instead of data from
			// the previous operation.
			_errorInfo.Code = GenericError.Success;
			_errorInfo.Facility = ErrorFacility.Success;
			_errorInfo.Message = string.Empty;

			if (IntPtr.Zero == nativeDiscCopy)
				return;

			IntPtr nativeError = NativeAPI.DiscCopy_error(nativeDiscCopy);
			_errorInfo.CopyFromNative(nativeError);
		}

		/// <summary>
		/// Updates the error device.
		/// </summary>
		/// <param name="nativeDiscCopy">The native disc copy.</param>
		/// <param name="srcDevice">The source device.</param>
		private void UpdateErrorDevice(IntPtr nativeDiscCopy, Device srcDevice)
		{
			UpdateErrorDevice(nativeDiscCopy, srcDevice, null);
		}


		/// <summary>
		/// Updates the error device.
		/// </summary>
		/// <param name="nativeDiscCopy">The native disc copy.</param>
		/// <param name="srcDevice">The source device.</param>
		/// <param name="dstDevice">The DST device.</param>
		private void UpdateErrorDevice(IntPtr nativeDiscCopy, Device srcDevice, Device dstDevice)
		{
			// Cleared first so a device from an earlier operation is never reported for this one.
			_errorDevice = null;

			if (IntPtr.Zero == nativeDiscCopy)
				return;

			IntPtr nativeErrorDevice = NativeAPI.DiscCopy_errorDevice(nativeDiscCopy);
			if (IntPtr.Zero != nativeErrorDevice)
			{
				// The native pointer is mapped back to a managed wrapper by comparing handles; the
				// source is checked first, and a device matching neither argument leaves
				// ErrorDevice null.
				if (null != srcDevice && nativeErrorDevice == srcDevice.NativeRef)
				{
					_errorDevice = srcDevice;
				} else if (null != dstDevice && nativeErrorDevice == dstDevice.NativeRef)
				{
					_errorDevice = dstDevice;
				}
			}
		}


		/// <summary>
		/// Called when [native continue copy].
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns></returns>
		bool OnNativeContinueCopy(IntPtr context)
		{
			// Copying the event to a local keeps an unsubscribe on another thread from making it
			// null between the check and the call.
			EventHandler<DiscCopyContinueCopyEventArgs> handler = OnContinueCopy;
			if (handler != null)
			{
				DiscCopyContinueCopyEventArgs args = new DiscCopyContinueCopyEventArgs();
				handler(this, args);

				return args.Continue;
			}

			// With no handler attached the copy always continues.
			return true;
		}
		/// <summary>
		/// Called when [native progress].
		/// </summary>
		/// <param name="position">The position.</param>
		/// <param name="all">All.</param>
		/// <param name="context">The context.</param>
		void OnNativeProgress(uint position, uint all, IntPtr context)
		{
			EventHandler<DiscCopyProgressEventArgs> handler = OnProgress;
			if (handler != null)
			{
				// The cast wraps values above int.MaxValue in the default unchecked context, e.g.
				// a position of 3000000000 reaches the handler as -1294967296.
				DiscCopyProgressEventArgs args = new DiscCopyProgressEventArgs((int)position, (int)all);
				handler(this, args);
			}
		}
		/// <summary>
		/// Called when [native track status].
		/// </summary>
		/// <param name="trackIndex">Index of the track.</param>
		/// <param name="percent">The percent.</param>
		/// <param name="context">The context.</param>
		void OnNativeTrackStatus(int trackIndex, int percent, IntPtr context)
		{
			EventHandler<DiscCopyTrackStatusEventArgs> handler = OnTrackStatus;
			if (handler != null)
			{
				DiscCopyTrackStatusEventArgs args = new DiscCopyTrackStatusEventArgs(trackIndex, percent);
				handler(this, args);
			}
		}
		/// <summary>
		/// Called when [native status].
		/// </summary>
		/// <param name="status">The status.</param>
		/// <param name="context">The context.</param>
		void OnNativeStatus(DiscCopyStatus status, IntPtr context)
		{
			EventHandler<DiscCopyStatusEventArgs> handler = OnStatus;
			if (handler != null)
			{
				DiscCopyStatusEventArgs args = new DiscCopyStatusEventArgs(status);
				handler(this, args);
			}
		}
	}
}
