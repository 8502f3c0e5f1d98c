/*
 * Exposes the UDF volume settings of a data disc as pass-through properties on the pointer that
 * DataDisc.UdfVolumeProps supplies. Each getter and setter calls one native function, and nothing
 * is cached, so values always reflect the native object.
 */
using System;

namespace SolteLin.Burner
{
    public class UdfVolumeProps
    {
        /// <summary>
        /// DataDisc creates this once on first access and hands the same instance back afterwards.
        /// </summary>
        internal UdfVolumeProps(IntPtr native)
		{
			nativeRef = native;
		}

		/// <summary>
		/// Enum values pass to and from native code without any range check in this wrapper.
		/// </summary>
		public UdfTextEncoding TextEncoding
		{
			get
			{
				return NativeAPI.UdfVolumeProps_textEncoding(nativeRef);
			}

			set
			{
				NativeAPI.UdfVolumeProps_setTextEncoding(nativeRef, value);
			}
		}

		public UdfAllocDescType AllocDescType
		{
			get
			{
				return NativeAPI.UdfVolumeProps_allocDescType(nativeRef);
			}

			set
			{
				NativeAPI.UdfVolumeProps_setAllocDescType(nativeRef, value);
			}
		}

		public UdfRevision Revision
		{
			get
			{
				return NativeAPI.UdfVolumeProps_revision(nativeRef);
			}

			set
			{
				NativeAPI.UdfVolumeProps_setRevision(nativeRef, value);
			}
		}

		public bool ProtectedContent
		{
			get
			{
				return NativeAPI.UdfVolumeProps_protectedContent(nativeRef);
			}

			set
			{
				NativeAPI.UdfVolumeProps_setProtectedContent(nativeRef, value);
			}
		}

		public string CopyrightFile
		{
			get
			{
				return NativeAPI.UdfVolumeProps_copyrightFileString(nativeRef);
			}

			set
			{
				NativeAPI.UdfVolumeProps_setCopyrightFile(nativeRef, value);
			}
		}

		public string AbstractFile
		{
			get
			{
				return NativeAPI.UdfVolumeProps_abstractFileString(nativeRef);
			}

			set
			{
				NativeAPI.UdfVolumeProps_setAbstractFile(nativeRef, value);
			}
		}

        public string VolumeLabel {
			get
			{
				return NativeAPI.UdfVolumeProps_volumeLabelString(nativeRef);
			}

			set
			{
				NativeAPI.UdfVolumeProps_setVolumeLabel(nativeRef, value);
			}
        }

        public string VolumeSet {
			get
			{
				return NativeAPI.UdfVolumeProps_volumeSetString(nativeRef);
			}

			set
			{
				NativeAPI.UdfVolumeProps_setVolumeSet(nativeRef, value);
			}
        }

        public System.DateTime CreationTime {
			get
			{
				return NativeAPI.UdfVolumeProps_volumeCreationDateTime(nativeRef);
			}

			set
			{
				NativeAPI.UdfVolumeProps_setVolumeCreationDateTime(nativeRef, value);
			}
        }

        /// <summary>
        /// The only state held here. This class never releases it.
        /// </summary>
        private IntPtr nativeRef;
	}
}
