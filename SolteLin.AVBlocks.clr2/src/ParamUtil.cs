/*
 * Converts parameter maps between managed dictionaries and native parameter lists.
 * FromNativeParameterList reads each native entry as a float, string or integer value, keyed by
 * its name. ToNativeParamList chooses a native parameter kind from each value's runtime type,
 * using GetInteger and GetFloat. Callers release the returned native list after attaching it, as
 * MediaPin and MediaSocket do.
 */
using System.Collections.Generic;

namespace SolteLin.AVBlocks
{
    internal class ParamUtil
    {
        internal static ParameterList FromNativeParameterList(System.IntPtr nativeList)
        {
            if (System.IntPtr.Zero == nativeList)
                return null;

            ParameterList parms = new ParameterList();

            int count = Native.ParameterList_count(nativeList);
            for (int i = 0; i < count; i++)
            {
                System.IntPtr nativeParam = Native.ParameterList_at(nativeList, i);

                Native.NativeParameterType nativetype = Native.Parameter_type(nativeParam);

                object value = null;
                // Only the Float, String and Int native types produce a value. Any other type
                // leaves value null, and that entry is dropped from the result.
                switch (nativetype)
                {
                    case Native.NativeParameterType.Float:
                        value = Native.FloatParameter_value(nativeParam);
                        break;
                    case Native.NativeParameterType.String:
                        value = Native.StringParameter_value_helper(nativeParam);
                        break;
                    case Native.NativeParameterType.Int:
                        value = Native.IntParameter_value(nativeParam);
                        break;
                }

                if (null != value)
                {
                    string name = Native.Parameter_name_helper(nativeParam);
                    parms.Add(name, value);
                }
            }

            return parms;
        }

        internal static System.IntPtr ToNativeParamList(IDictionary<string, object> paramList)
        {
            if (null == paramList)
                return System.IntPtr.Zero;

            System.IntPtr nativeList = Native.AVBlocksCreateParameterList();

            foreach (KeyValuePair<string, object> param in paramList)
            {
                System.IntPtr nativeParam = System.IntPtr.Zero;
                try
                {
                    // A null value becomes an int parameter whose value is never set, so the name
                    // still reaches the native list.
                    if (null == param.Value)
                        nativeParam = Native.AVBlocksCreateIntParameter();
                    else if (typeof(MediaBuffer) == param.Value.GetType() ||
                        param.Value.GetType().IsSubclassOf(typeof(MediaBuffer)))
                    {
                        // MediaBuffer and its subclasses are wrapped in a media-buffer parameter.
                        // The temporary native buffer from ToNative is released once it is set.
                        MediaBuffer buffer = (MediaBuffer)param.Value;

                        nativeParam = Native.AVBlocksCreateMediaBufferParameter();
                        System.IntPtr nativeBuffer = buffer.ToNative();

                        Native.MediaBufferParameter_setBuffer(nativeParam, nativeBuffer);
                        Native.Reference_release(nativeBuffer);
                    }
                    else if (typeof(string) == param.Value.GetType())
                    {
                        nativeParam = Native.AVBlocksCreateStringParameter();
                        Native.StringParameter_setValue(nativeParam, (string)param.Value);
                    }
                    else
                    {
                        // Integers are tried before floats, so a bool or an enum becomes an int
                        // parameter; for example, true becomes 1. A type matching neither, such as
                        // decimal, leaves nativeParam zero, and the entry is skipped.
                        long lval;
                        double dval;
                        if (GetInteger(param.Value, out lval))
                        {
                            nativeParam = Native.AVBlocksCreateIntParameter();
                            Native.IntParameter_setValue(nativeParam, lval);
                        }
                        else if (GetFloat(param.Value, out dval))
                        {
                            nativeParam = Native.AVBlocksCreateFloatParameter();
                            Native.FloatParameter_setValue(nativeParam, dval);
                        }
                    }
                }
                catch (System.Exception) { }

                // Only entries for which a native parameter was created are named and added. The
                // local reference is then released.
                if (System.IntPtr.Zero != nativeParam)
                {
                    Native.Parameter_setName(nativeParam, param.Key);
                    Native.ParameterList_add(nativeList, nativeParam);
                    Native.Reference_release(nativeParam);
                }
            }

            return nativeList;
        }

        /// <summary>
        /// Widens bool, any built-in integral type or an enum to long through Convert.ToInt64; for
        /// example, (byte)200 gives 200. A ulong above long.MaxValue makes Convert throw
        /// OverflowException, which the catch in ToNativeParamList absorbs, so the entry is
        /// skipped.
        /// </summary>
        static bool GetInteger(object param, out long integer)
        {
            integer = 0;
            if (param is bool
                || param is sbyte
                || param is byte
                || param is short
                || param is ushort
                || param is int
                || param is uint
                || param is long
                || param is ulong
                || param.GetType().IsEnum)
            {
                integer = System.Convert.ToInt64(param);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only float and double qualify. A float is widened to double, so 0.1f becomes
        /// 0.10000000149011612.
        /// </summary>
        static bool GetFloat(object param, out double val)
        {
            val = 0;
            if (param is float
                || param is double)
            {
                val = System.Convert.ToDouble(param);
                return true;
            }

            return false;
        }
    }
}
