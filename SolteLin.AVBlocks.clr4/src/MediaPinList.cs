/*
 * Converts a native pin list handle into a managed MediaPinList, returning null for a zero handle
 * and otherwise appending MediaPin.FromNative of each native entry in index order.
 */
using System;

namespace SolteLin.AVBlocks
{
	/// <summary>
	/// Represents a strongly typed list of MediaPin.
	/// </summary>
    public class MediaPinList : ObjectCollection<MediaPin>
    {
        internal static MediaPinList FromNative(IntPtr nativeList)
        {
            if (nativeList == IntPtr.Zero)
                return null;

            MediaPinList mediaPinList = new MediaPinList();

            int count = Native.MediaPinList_count(nativeList);
            for (int i = 0; i < count; ++i)
            {
                // Whatever FromNative returns is added unfiltered, so the managed list has exactly
                // the native count of entries.
                MediaPin mediaPin = MediaPin.FromNative(Native.MediaPinList_at(nativeList, i));

                mediaPinList.Add(mediaPin);
            }

            return mediaPinList;
        }
    }
}
