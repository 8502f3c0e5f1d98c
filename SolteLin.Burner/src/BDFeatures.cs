/*
 * Snapshots a device's Blu-ray read and write capabilities from a native features object into
 * plain properties. The internal constructor starts every flag at false and every version list
 * empty, then copies from the native pointer; a Zero pointer leaves those defaults. Each of the
 * five version lists is filled from its own native enumeration and exposed through a read-only
 * wrapper, so callers cannot add or remove entries.
 */
using System;
using System.Collections.Generic;

namespace SolteLin.Burner
{
    public class BDFeatures
    {
        private List<BDVersion> _bdreReadVersionList;
        private List<BDVersion> _bdrReadVersionList;
        private List<BDVersion> _bdromReadVersionList;
        private List<BDVersion> _bdreWriteVersionList;
        private List<BDVersion> _bdrWriteVersionList;

        public bool CanReadBDRE { get; private set; }
        public bool CanReadBDR { get; private set; }
        public bool CanReadBDROM { get; private set; }
        public bool CanWriteBDRE { get; private set; }
        public bool CanWriteBDR { get; private set; }

        /// <summary>
        /// AsReadOnly returns a wrapper over the same list rather than a copy; the list itself only
        /// changes during construction.
        /// </summary>
        public IList<BDVersion> BDREReadVersion
        {
            get { return _bdreReadVersionList.AsReadOnly(); }
        }

        public IList<BDVersion> BDRReadVersion
        {
            get { return _bdrReadVersionList.AsReadOnly(); }
        }

        public IList<BDVersion> BDROMReadVersion
        {
            get { return _bdromReadVersionList.AsReadOnly(); }
        }

        public IList<BDVersion> BDREWriteVersion
        {
            get { return _bdreWriteVersionList.AsReadOnly(); }
        }

        public IList<BDVersion> BDRWriteVersion
        {
            get { return _bdrWriteVersionList.AsReadOnly(); }
        }

        internal BDFeatures(IntPtr nativeBDFeatures)
        {
            // Lists are created before CopyFromNative so the getters work even when the native
            // pointer is Zero and nothing is copied.
            _bdreReadVersionList = new List<BDVersion>();
            _bdreWriteVersionList = new List<BDVersion>();
            _bdromReadVersionList = new List<BDVersion>();
            _bdrReadVersionList = new List<BDVersion>();
            _bdrWriteVersionList = new List<BDVersion>();

            // set default values
            CanReadBDR = false;
            CanReadBDRE = false;
            CanReadBDROM = false;
            CanWriteBDR = false;
            CanWriteBDRE = false;

            CopyFromNative(nativeBDFeatures);
        }

        private void CopyFromNative(IntPtr nativeBDFeatures)
        {
            // Zero keeps the false flags and empty lists set by the constructor.
            if (IntPtr.Zero == nativeBDFeatures)
            {
                return;
            }

            // set values
            CanReadBDR = NativeAPI.BDFeatures_canReadBDR(nativeBDFeatures);
            CanReadBDRE = NativeAPI.BDFeatures_canReadBDRE(nativeBDFeatures);
            CanReadBDROM = NativeAPI.BDFeatures_canReadBDRom(nativeBDFeatures);
            CanWriteBDR = NativeAPI.BDFeatures_canWriteBDR(nativeBDFeatures);
            CanWriteBDRE = NativeAPI.BDFeatures_canWriteBDRE(nativeBDFeatures);

            IntPtr nativeBDV;
            nativeBDV = NativeAPI.BDFeatures_bdreReadVersions(nativeBDFeatures);
            CopyFromVersionsNative(nativeBDV, _bdreReadVersionList);

            nativeBDV = NativeAPI.BDFeatures_bdrReadVersions(nativeBDFeatures);
            CopyFromVersionsNative(nativeBDV, _bdrReadVersionList);

            nativeBDV = NativeAPI.BDFeatures_bdromReadVersions(nativeBDFeatures);
            CopyFromVersionsNative(nativeBDV, _bdromReadVersionList);

            nativeBDV = NativeAPI.BDFeatures_bdreWriteVersions(nativeBDFeatures);
            CopyFromVersionsNative(nativeBDV, _bdreWriteVersionList);

            nativeBDV = NativeAPI.BDFeatures_bdrWriteVersions(nativeBDFeatures);
            CopyFromVersionsNative(nativeBDV, _bdrWriteVersionList);
        }

        /// <summary>
        /// Replaces the list contents with one BDVersion per non-null native entry. A Zero
        /// enumeration leaves the list empty, and null entries are skipped, so a native count of 3
        /// with one null entry yields 2 items.
        /// </summary>
        private void CopyFromVersionsNative(IntPtr nativeBDVersions, IList<BDVersion> list)
        {
            list.Clear();

            if (IntPtr.Zero == nativeBDVersions)
            {
                return;
            }

            int count = NativeAPI.BDVersionEnum_count(nativeBDVersions);
            for (int i = 0; i < count; ++i)
            {
                IntPtr nativeCurrentVersion = NativeAPI.BDVersionEnum_at(nativeBDVersions, i);
                if (IntPtr.Zero == nativeCurrentVersion)
                {
                    continue;
                }

                list.Add(new BDVersion(nativeCurrentVersion));
            }
        }
    }
}
