/*
 * Exposes the ISO volume settings of a data disc as properties that read and write straight
 * through to the native object behind one pointer, which DataDisc.IsoVolumeProps supplies. Nothing
 * is cached on the managed side. Every get returns the current native value, and every set is
 * handed to native code at once.
 */
using System;

namespace SolteLin.Burner
{
    public class IsoVolumeProps
    {
        /// <summary>
        /// Built only inside this assembly. DataDisc creates one on first access and returns the
        /// same instance on later reads.
        /// </summary>
        internal IsoVolumeProps(IntPtr native)
		{
			nativeRef = native;
		}

		public bool VersionAppendedToNames {
			get
			{
				return NativeAPI.IsoVolumeProps_isVersionAppendedToNames(nativeRef);
			}

			set
			{
                NativeAPI.IsoVolumeProps_setVersionAppendedToNames(nativeRef, value);
			}
        }

        public bool DotAppendedToNames {
			get
			{
				return NativeAPI.IsoVolumeProps_isDotAppendedToNames(nativeRef);
			}

			set
			{
				NativeAPI.IsoVolumeProps_setDotAppendedToNames(nativeRef, value);
			}
        }

        /// <summary>
        /// String getters return what the native String accessor produces, and setters pass the
        /// value to native code unchanged.
        /// </summary>
        public string SystemID {
			get
			{
				return NativeAPI.IsoVolumeProps_systemIDString(nativeRef);
			}

			set
			{
				NativeAPI.IsoVolumeProps_setSystemID(nativeRef, value);
			}
        }

        public string Publisher {
			get
			{
				return NativeAPI.IsoVolumeProps_publisherString(nativeRef);
			}

			set
			{
				NativeAPI.IsoVolumeProps_setPublisher(nativeRef, value);
			}
        }

        public string DataPreparer {
			get
			{
				return NativeAPI.IsoVolumeProps_dataPreparerString(nativeRef);
			}

			set
			{
				NativeAPI.IsoVolumeProps_setDataPreparer(nativeRef, value);
			}
        }

        public string Application {
			get
			{
				return NativeAPI.IsoVolumeProps_applicationString(nativeRef);
			}

			set
			{
				NativeAPI.IsoVolumeProps_setApplication(nativeRef, value);
			}
        }

        public string CopyrightFile {
			get
			{
				return NativeAPI.IsoVolumeProps_copyrightFileString(nativeRef);
			}

			set
			{
				NativeAPI.IsoVolumeProps_setCopyrightFile(nativeRef, value);
			}
        }

        public string AbstractFile {
			get
			{
				return NativeAPI.IsoVolumeProps_abstractFileString(nativeRef);
			}

			set
			{
				NativeAPI.IsoVolumeProps_setAbstractFile(nativeRef, value);
			}
        }

        public string BibliographicFile {
			get
			{
				return NativeAPI.IsoVolumeProps_bibliographicFileString(nativeRef);
			}

			set
			{
				NativeAPI.IsoVolumeProps_setBibliographicFile(nativeRef, value);
			}
        }

        public string VolumeLabel {
			get
			{
				return NativeAPI.IsoVolumeProps_volumeLabelString(nativeRef);
			}

			set
			{
				NativeAPI.IsoVolumeProps_setVolumeLabel(nativeRef, value);
			}
        }

        public string VolumeSet {
			get
			{
				return NativeAPI.IsoVolumeProps_volumeSetString(nativeRef);
			}

			set
			{
				NativeAPI.IsoVolumeProps_setVolumeSet(nativeRef, value);
			}
        }

        public System.DateTime CreationTime {
			get
			{
				return NativeAPI.IsoVolumeProps_volumeCreationDateTime(nativeRef);
			}

			set
			{
				NativeAPI.IsoVolumeProps_setVolumeCreationDateTime(nativeRef, value);
			}
        }

		/// <summary>
		/// The only state held here. No member of this class releases it.
		/// </summary>
		private IntPtr nativeRef;
	}
}
