/*
 * Moves UDF file properties between managed and native form: directory and file permissions, plus
 * a list of extents. FromNative replaces the managed values with those read from a native props
 * object, and ToNative writes the managed values back into one. Both do nothing for a zero handle.
 * The constructor sets defaults through Initialize, so Extents is never null.
 */
using System;
using System.Collections.Generic;
namespace SolteLin.Burner
{
    /// <summary>
    /// Contains provision for file properties specific to the Universal Disk Format.
    /// </summary>
    /// 
    public class UdfFileProps
    {
        /// <summary>
        /// Backs Extents. It is created once in Initialize, then cleared and refilled rather than
        /// replaced.
        /// </summary>
        private List<UdfExtent> _udfExtents;

        /// <summary>
        /// THe file UDF permissions.
        /// </summary>
        public UdfPermissions FilePermissions { get; set; }
        /// <summary>
        /// Returns the directory UDF permissions.
        /// </summary>
        public UdfPermissions DirPermissions { get; set; }
        /// <summary>
        /// A list of extents for a file.
        /// </summary>
        public IList<UdfExtent> Extents { get { return _udfExtents; } }

        /// <summary>
        /// Constructor
        /// </summary>
        /// 
        internal UdfFileProps()
        {
            Initialize();
        }

        /// <summary>
        /// Creates values in this instance from a native structure returned to us by the primo library.
        /// </summary>
        ///
        /// <param name="nativeProps">Native props object.</param>
        /// 
        internal void FromNative(IntPtr nativeProps)
        {
            if (IntPtr.Zero != nativeProps)
            {
                DirPermissions = (UdfPermissions)NativeAPI.UdfFileProps_dirPermissions(nativeProps);
                FilePermissions = (UdfPermissions)NativeAPI.UdfFileProps_filePermissions(nativeProps);

                // The list is emptied before reading, so a repeated call replaces extents rather
                // than appending them. If the native extent list is null, the result is an empty
                // list.
                Extents.Clear();
                IntPtr nativeExtents = NativeAPI.UdfFileProps_extents(nativeProps);
                if (IntPtr.Zero != nativeExtents)
                {
                    int count = NativeAPI.UdfExtentList_count(nativeExtents);
                    for (int i = 0; i < count; ++i)
                    {
                        IntPtr nativeExtent = NativeAPI.UdfExtentList_at(nativeExtents, i);
                        // Null native entries are skipped, so Extents can hold fewer items than
                        // count.
                        if (IntPtr.Zero != nativeExtent)
                        {
                            UdfExtent extent = UdfExtent.FromNative(nativeExtent);
                            Extents.Add(extent);
                        }
                    }
                }
            }           
        }

        internal void ToNative(IntPtr nativeProps)
        {
            if (IntPtr.Zero != nativeProps)
            {
                NativeAPI.UdfFileProps_setDirPermissions(nativeProps, (int)DirPermissions);
                NativeAPI.UdfFileProps_setFilePermissions(nativeProps, (int)FilePermissions);

                IntPtr nativeExtents = NativeAPI.UdfFileProps_extents(nativeProps);
                if (IntPtr.Zero != nativeExtents)
                {
                    // The native list is cleared first so that it ends up matching the managed
                    // list, apart from skipped null entries.
                    NativeAPI.UdfExtentList_clear(nativeExtents);
                    int count = Extents.Count;
                    for (int i = 0; i < count; ++i)
                    {
                        UdfExtent extent = Extents[i];
                        if (null != extent)
                        {
                            // Each extent becomes a fresh native object. It is added to the list
                            // and then released by this method, which created it.
                            IntPtr nativeExtent = extent.ToNative();
                            NativeAPI.UdfExtentList_add(nativeExtents, nativeExtent);
                            if (IntPtr.Zero != nativeExtent)
                            {
                                NativeAPI.UdfExtent_release(nativeExtent);
                            }
                        }
                    }
                }
            }
        }

        private void Initialize()
        {
            _udfExtents = new List<UdfExtent>();

            // Defaults: files are readable, and directories are readable and executable.
            FilePermissions = UdfPermissions.Read;
            DirPermissions = UdfPermissions.ReadExecute;
        }

    }
}
