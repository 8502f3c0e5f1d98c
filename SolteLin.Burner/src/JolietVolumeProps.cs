/*
 * Exposes the Joliet volume settings of a data disc through the same property names as the ISO
 * wrapper. Each get and set calls a Joliet-specific native function on the pointer that
 * DataDisc.JolietVolumeProps supplies. No values are kept on the managed side, so a read always
 * goes back to native code and a write takes effect there at once.
 */
using System;

namespace SolteLin.Burner
{
    public class JolietVolumeProps
    {
        /// <summary>
        /// Created lazily by DataDisc and cached there, so all callers share this one wrapper and
        /// its pointer.
        /// </summary>
        internal JolietVolumeProps(IntPtr native)
		{
			nativeRef = native;
		}

		public bool VersionAppendedToNames {
			get
			{
				return NativeAPI.JolietVolumeProps_isVersionAppendedToNames(nativeRef);
			}

			set
			{
                NativeAPI.JolietVolumeProps_setVersionAppendedToNames(nativeRef, value);
			}
        }

        public bool DotAppendedToNames {
			get
			{
				return NativeAPI.JolietVolumeProps_isDotAppendedToNames(nativeRef);
			}

			set
			{
				NativeAPI.JolietVolumeProps_setDotAppendedToNames(nativeRef, value);
			}
        }

        /// <summary>
        /// Like the other string properties here, the getter returns the native String accessor's
        /// result and the setter forwards the value as given.
        /// </summary>
        public string SystemID {
			get
			{
				return NativeAPI.JolietVolumeProps_systemIDString(nativeRef);
			}

			set
			{
				NativeAPI.JolietVolumeProps_setSystemID(nativeRef, value);
			}
        }

        public string Publisher {
			get
			{
				return NativeAPI.JolietVolumeProps_publisherString(nativeRef);
			}

			set
			{
				NativeAPI.JolietVolumeProps_setPublisher(nativeRef, value);
			}
        }

        public string DataPreparer {
			get
			{
				return NativeAPI.JolietVolumeProps_dataPreparerString(nativeRef);
			}

			set
			{
				NativeAPI.JolietVolumeProps_setDataPreparer(nativeRef, value);
			}
        }

        public string Application {
			get
			{
				return NativeAPI.JolietVolumeProps_applicationString(nativeRef);
			}

			set
			{
				NativeAPI.JolietVolumeProps_setApplication(nativeRef, value);
			}
        }

        public string CopyrightFile {
			get
			{
				return NativeAPI.JolietVolumeProps_copyrightFileString(nativeRef);
			}

			set
			{
				NativeAPI.JolietVolumeProps_setCopyrightFile(nativeRef, value);
			}
        }

        public string AbstractFile {
			get
			{
				return NativeAPI.JolietVolumeProps_abstractFileString(nativeRef);
			}

			set
			{
				NativeAPI.JolietVolumeProps_setAbstractFile(nativeRef, value);
			}
        }

        public string BibliographicFile {
			get
			{
				return NativeAPI.JolietVolumeProps_bibliographicFileString(nativeRef);
			}

			set
			{
				NativeAPI.JolietVolumeProps_setBibliographicFile(nativeRef, value);
			}
        }

        public string VolumeLabel {
			get
			{
				return NativeAPI.JolietVolumeProps_volumeLabelString(nativeRef);
			}

			set
			{
				NativeAPI.JolietVolumeProps_setVolumeLabel(nativeRef, value);
			}
        }

        public string VolumeSet {
			get
			{
				return NativeAPI.JolietVolumeProps_volumeSetString(nativeRef);
			}

			set
			{
				NativeAPI.JolietVolumeProps_setVolumeSet(nativeRef, value);
			}
        }

        public System.DateTime CreationTime {
			get
			{
				return NativeAPI.JolietVolumeProps_volumeCreationDateTime(nativeRef);
			}

			set
			{
				NativeAPI.JolietVolumeProps_setVolumeCreationDateTime(nativeRef, value);
			}
        }

		/// <summary>
		/// The only state held here. Nothing in this class frees it.
		/// </summary>
		private IntPtr nativeRef;
	}
}
