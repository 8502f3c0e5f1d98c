/*
 * Converts a native socket list handle into a managed MediaSocketList; a zero handle yields null,
 * otherwise every native entry from index 0 to the native count is converted with
 * MediaSocket.FromNative and appended in order.
 */
using System;

namespace SolteLin.AVBlocks
{
	/// <summary>
	/// Represents a strongly typed list of MediaSocket.
	/// </summary>
    public class MediaSocketList : ObjectCollection<MediaSocket>
    {
        internal static MediaSocketList FromNative(IntPtr nativeList)
        {
            if (nativeList == IntPtr.Zero)
                return null;

            MediaSocketList mediaSocketList = new MediaSocketList();

            int count = Native.MediaSocketList_count(nativeList);
            for (int i = 0; i < count; ++i)
            {
                // The converted value is added without a null check, keeping positions aligned
                // with the native list.
                MediaSocket mediaSocket = MediaSocket.FromNative(Native.MediaSocketList_at(nativeList, i));

                mediaSocketList.Add(mediaSocket);
            }

            return mediaSocketList;
        }
    }
}
