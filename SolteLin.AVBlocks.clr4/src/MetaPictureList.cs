/*
 * Builds a managed list of pictures from a native picture list handle.
 */
namespace SolteLin.AVBlocks
{
    using System;

    /// <summary>
    /// Collection of <see cref="MetaPicture"/>s.
    /// </summary>
    public class MetaPictureList : ObjectCollection<MetaPicture>
    {
        #region Internal Static Members

        internal static MetaPictureList FromNative(IntPtr nativeList)
        {
            // A zero handle gives null, not an empty list. Otherwise each native entry is
            // converted in index order, and Add succeeds because neither the new list nor its
            // pictures are frozen.
            if (nativeList == IntPtr.Zero)
            {
                return null;
            }

            var list = new MetaPictureList();
            int mediaPictureListCount = Native.MetaPictureList_count(nativeList);
            for (int index = 0; index < mediaPictureListCount; ++index)
            {
                var metaPicture = MetaPicture.FromNative(Native.MetaPictureList_at(nativeList, index));
                list.Add(metaPicture);
            }

            return list;
        }

        #endregion
    }
}
