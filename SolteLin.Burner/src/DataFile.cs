/*
 * Holds a managed description of one file or folder in a disc image and converts it to and from
 * native file objects. FromNative reads every field from a native pointer and rebuilds the subtree
 * through CopyChildrenFromNative, which calls FromNative again for each child. ToNative goes the
 * other way: it creates a native object, copies the fields and children, and attaches a
 * StreamProxy when Stream is set. DataFileList keeps the Parent links, and Find walks the tree by
 * slash-separated long names.
 */
using System;
using System.IO;

namespace SolteLin.Burner
{
    public class DataFile
    {
        private DataFileList _children;
        private UdfFileProps _udfFileProps;
        private StreamProxy _streamProxy;

        public DataFile()
        {
            this._children = new DataFileList(this);
            this._udfFileProps = new UdfFileProps();

            // The defaults describe an empty, non-directory entry stamped with local time at
            // construction. Adding a child through Children later sets IsDirectory to true.
            this.DataSource = DataSourceType.File;
            this.DiscAddress = 0;
            this.ExcludeMask = 0;
            this.FilePath = string.Empty;
            this.FileSize = 0;
            this.FileTime = DateTime.Now;
            this.HiddenMask = 0;
            this.IsDirectory = false;
            this.LongFilename = string.Empty;
            this.ShortFilename = string.Empty;
        }

        internal static DataFile FromNative(IntPtr nativeDataFile)
        {
            // Copies the whole subtree and returns null for a zero pointer.
            return FromNative(nativeDataFile, true);
        }

        internal static DataFile FromNative(IntPtr nativeDataFile, bool copyChildren)
        {
            DataFile df = null;
            if (IntPtr.Zero != nativeDataFile)
            {
                df = new DataFile();
                df.DataSource = NativeAPI.DataFile_dataSource(nativeDataFile);
                // The unchecked cast to int wraps values above Int32.MaxValue to negative ones;
                // ToNative casts back to UInt32.
                df.DiscAddress = (int)NativeAPI.DataFile_discAddress(nativeDataFile);
                df.ExcludeMask = NativeAPI.DataFile_excludeMask(nativeDataFile);
                df.FilePath = NativeAPI.DataFile_pathString(nativeDataFile);
                df.FileSize = NativeAPI.DataFile_size(nativeDataFile);
                df.FileTime = NativeAPI.DataFile_creationDateTime(nativeDataFile);
                df.HiddenMask = NativeAPI.DataFile_hiddenMask(nativeDataFile);
                df.IsDirectory = NativeAPI.DataFile_directory(nativeDataFile);
                df.LongFilename = NativeAPI.DataFile_longFilenameString(nativeDataFile);
                df.ShortFilename = NativeAPI.DataFile_shortFilenameString(nativeDataFile);

                // Children are read only when asked for, and then only for directories. Each child
                // goes through the one-argument FromNative, so the copy reaches every level.
                if (copyChildren)
                    CopyChildrenFromNative(df, nativeDataFile);

                IntPtr nativeUdfProps = NativeAPI.DataFile_udfProps(nativeDataFile);
                df.UdfFileProps.FromNative(nativeUdfProps);
            }

            return df;
        }

        private static void CopyChildrenFromNative(DataFile df, IntPtr nativeDataFile)
        {
            if (null == df || IntPtr.Zero == nativeDataFile)
                return;

            if (df.IsDirectory)
            {
                IntPtr nativeChildren = NativeAPI.DataFile_children(nativeDataFile);
                if (IntPtr.Zero != nativeChildren)
                {
                    int numChildren = NativeAPI.DataFileList_count(nativeChildren);
                    for (int i = 0; i < numChildren; i++)
                    {
                        DataFile item = FromNative(NativeAPI.DataFileList_at(nativeChildren, (uint)i));
                        if (null != item)
                            df.Children.Add(item);
                    }
                }
            }
        }

        internal IntPtr ToNative()
        {
            // SetImageLayout releases the pointer this returns once its native call is done. The
            // child objects made in CopyChildrenToNative are released right after being added to
            // their parent's list.
            IntPtr native = NativeAPI.CreateDataFile();

            NativeAPI.DataFile_setCreationDateTime(native, this.FileTime);
            NativeAPI.DataFile_setDataSource(native, this.DataSource);
            NativeAPI.DataFile_setDirectory(native, this.IsDirectory);
            NativeAPI.DataFile_setDiscAddress(native, (UInt32)this.DiscAddress);
            NativeAPI.DataFile_setExcludeMask(native, this.ExcludeMask);
            NativeAPI.DataFile_setHiddenMask(native, this.HiddenMask);
            NativeAPI.DataFile_setLongFilename(native, this.LongFilename);
            NativeAPI.DataFile_setPath(native, this.FilePath);
            NativeAPI.DataFile_setShortFilename(native, this.ShortFilename);
            NativeAPI.DataFile_setSize(native, this.FileSize);

            CopyChildrenToNative(native, this);

            IntPtr nativeUdfProps = NativeAPI.DataFile_udfProps(native);
            this.UdfFileProps.ToNative(nativeUdfProps);

            if (null != this.Stream)
            {
                // The proxy is kept in a field so it stays reachable as long as this DataFile. A
                // later ToNative replaces it with a new proxy over the same Stream.
                this._streamProxy = new StreamProxy(this.Stream);
                NativeAPI.DataFile_setDataStream(native, this._streamProxy.NativeStreamCallback, IntPtr.Zero);
            }

            return native;
        }

        private void CopyChildrenToNative(IntPtr nativeDataFile, DataFile df)
        {
            if (null == df || IntPtr.Zero == nativeDataFile)
                return;

            IntPtr nativeChildren = NativeAPI.DataFile_children(nativeDataFile);
            if (IntPtr.Zero == nativeChildren)
                return;

            foreach (DataFile item in df.Children)
            {
                // Each child converts its own subtree recursively, so nested folders and their
                // streams are all built before the parent's UDF properties are written.
                IntPtr nativeItem = item.ToNative();
                if (IntPtr.Zero != nativeItem)
                {
                    NativeAPI.DataFileList_add(nativeChildren, nativeItem);
                    NativeAPI.DataFile_release(nativeItem);
                }
            }
        }

        public DataSourceType DataSource { get; set; }

        public bool IsDirectory { get; set; }

        public string FilePath { get; set; }

        public string LongFilename { get; set; }

        public string ShortFilename { get; set; }

        public int HiddenMask { get; set; }

        public int ExcludeMask { get; set; }

        public long FileSize { get; set; }

        public DateTime FileTime { get; set; }

        public int DiscAddress { get; set; }

        public Stream Stream { get; set; }

        public UdfFileProps UdfFileProps { get { return this._udfFileProps; } }

        public DataFileList Children { get { return this._children; } }

        public DataFile Parent { get; internal set; }

        public DataFile Find(string relativePath)
        {
            return Find(relativePath, false);
        }

        /// <summary>
        /// For example, with "/a/b", i is 2 and name is "a". Since the length 4 is greater than 2,
        /// the search goes on in child "a" with "/b". There no further slash is found, so i becomes
        /// 2, name becomes "b", and that child is returned. Paths that do not start with '/',
        /// including the empty string, give null.
        /// </summary>
        public DataFile Find(string relativePath, bool caseSensitive)
        {
            char c = relativePath.Length > 0 ? relativePath[0] : '\0';
            if ('/' != c)
                return null;

            int length = relativePath.Length;
            int i = relativePath.IndexOf("/", 1);
            if (-1 == i)
                i = length;

            string name = relativePath.Substring(1, i - 1);

            foreach (DataFile child in this.Children)
            {
                // Only LongFilename is compared, ignoring case by default, and the first matching
                // child wins when names repeat.
                if (0 == String.Compare(name, child.LongFilename, !caseSensitive))
                {
                    if (length > i)
                    {
                        string partialPath = relativePath.Substring(i);
                        return child.Find(partialPath, caseSensitive);
                    }

                    return child;
                }
            }

            return null;
        }
    }
}
