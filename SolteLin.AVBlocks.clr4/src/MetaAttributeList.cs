using System;

namespace SolteLin.AVBlocks
{
	/// <summary>
	/// Represents a strongly typed list of MetaAttribute.
	/// Commonly found in the Metadata list of MetaAttribute is contained 
	/// in Metadata.Attributes.
	/// </summary>
    public class MetaAttributeList : ObjectCollection<MetaAttribute>
    {
        /// <summary>
        /// A null native list maps to null rather than to an empty list. Null native entries become
        /// null items in the result, because they are not skipped.
        /// </summary>
        internal static MetaAttributeList FromNative(IntPtr nativeList)
        {
            if (nativeList == IntPtr.Zero)
                return null;

            MetaAttributeList attrList = new MetaAttributeList();

            int count = Native.MetaAttributeList_count(nativeList);
            for (int i = 0; i < count; ++i)
            {
                MetaAttribute attr = MetaAttribute.FromNative(
                    Native.MetaAttributeList_at(nativeList, i));

                attrList.Add(attr);
            }

            return attrList;
        }
    }
}
