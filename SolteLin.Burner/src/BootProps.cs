/*
 * Exposes boot image settings as properties that read and write straight through NativeAPI calls
 * on the native pointer given at construction. No value is cached on the managed side, so every
 * get reflects the native object's current state.
 */
namespace SolteLin.Burner
{
	using System;

	public class BootProps
	{
		/// <summary>
		/// Only library code can create an instance. The pointer is stored as given, without a zero
		/// check.
		/// </summary>
		internal BootProps(IntPtr native)
		{
			this.nativeRef = native;
		}

		public String ImageFile
		{
			get {
				return NativeAPI.BootProps_imageFileString(this.nativeRef);
			}
			set {
				NativeAPI.BootProps_setImageFile(this.nativeRef, value);
			}
		}

		public BootEmulation Emulation
		{
			get {
				return NativeAPI.BootProps_emulation(this.nativeRef);
			}
			set {
				NativeAPI.BootProps_setEmulation(this.nativeRef, value);
			}
		}

		public UInt16 LoadSegment
		{
			get {
				return NativeAPI.BootProps_loadSegment(this.nativeRef);
			}
			set {
				NativeAPI.BootProps_setLoadSegment(this.nativeRef, value);
			}
		}

		public UInt16 SectorCount
		{
			get {
				return NativeAPI.BootProps_sectorCount(this.nativeRef);
			}
			set {
				NativeAPI.BootProps_setSectorCount(this.nativeRef, value);
			}
		}

		public BootPlatformID PlatformID
		{
			get {
				return NativeAPI.BootProps_platformID(this.nativeRef);
			}
			set {
				NativeAPI.BootProps_setPlatformID(this.nativeRef, value);
			}
		}

		private IntPtr nativeRef;
	}
}
