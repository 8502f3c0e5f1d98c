/*
 * Exposes small-file caching settings as properties that read and write directly through NativeAPI
 * on the native pointer passed in. Nothing is cached in the managed object.
 */
namespace SolteLin.Burner
{
	using System;

	public class CachePolicy
	{
		/// <summary>
		/// Only library code constructs it. The pointer is stored without a zero check.
		/// </summary>
		internal CachePolicy(IntPtr native)
		{
			this.nativeRef = native;
		}

		public bool CacheSmallFiles
		{
			get {
				return NativeAPI.CachePolicy_cacheSmallFiles(this.nativeRef);
			}
			set {
				NativeAPI.CachePolicy_setCacheSmallFiles(this.nativeRef, value);
			}
		}

		public int SmallFilesCacheSize
		{
			get {
				return NativeAPI.CachePolicy_smallFilesCacheSize(this.nativeRef);
			}
			set {
				NativeAPI.CachePolicy_setSmallFilesCacheSize(this.nativeRef, value);
			}
		}

		public int SmallFileSizeThreshold
		{
			get {
				return NativeAPI.CachePolicy_smallFileSizeThreshold(this.nativeRef);
			}
			set {
				NativeAPI.CachePolicy_setSmallFileSizeThreshold(this.nativeRef, value);
			}
		}

		private IntPtr nativeRef;
	}
}
