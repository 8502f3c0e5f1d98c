/*
 * Converts parameter lists between managed dictionaries and native parameter lists, and copies
 * managed lists. FromNativeParameterList reads float, string and integer entries out of a native
 * list. ToNativeParamList builds a new native list and picks a native parameter kind from each
 * value's runtime type. CloneParameters copies a managed list entry by entry. In both conversion
 * directions, entries whose kind or value cannot be mapped are dropped and the rest are still
 * converted.
 */
using System;
using System.Collections.Generic;

namespace SolteLin.AVBlocks
{
    internal class ParamUtil
    {
        internal static ParameterList CloneParameters(ParameterList paramList)
        {
            var clone = new ParameterList();

            foreach (KeyValuePair<string, object> p in paramList)
            {
                // A value that implements ICloneable gets its own copy; a StreamInfo, for example,
                // comes back writable. Other reference values are shared with the source list, and
                // a null value is added as null.
                ICloneable clonableParam = p.Value as ICloneable;
                if (null != clonableParam)
                {
                    clone.Add(p.Key, clonableParam.Clone());
                }
                else
                {
                    clone.Add(p.Key, p.Value);
                }
            }

            return clone;
        }

        internal static ParameterList FromNativeParameterList(IntPtr nativeList)
        {
            // A zero handle yields null, whereas a native list with no entries yields an empty
            // list.
            if (IntPtr.Zero == nativeList)
                return null;

            var paramList = new ParameterList();
            var count = Native.ParameterList_count(nativeList);
            for (var i=0; i<count; ++i)
            {
                var nativeParam = Native.ParameterList_at(nativeList, i);
                var nativeParamType = Native.Parameter_type(nativeParam);
                
                object value = null;
                // Only float, string and int parameters are read. Any other native type leaves
                // value null, and the entry is skipped below, as is a string whose helper returns
                // null.
                switch (nativeParamType)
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
                    var name = Native.Parameter_name_helper(nativeParam);
                    paramList.Add(name, value);
                }
            }
            
            return paramList;
        }
        
        internal static IntPtr ToNativeParamList(IDictionary<string, object> paramList)
        {
            // A null dictionary produces no native list at all.
            if (paramList == null) { return IntPtr.Zero; }

            var nativeList = Native.AVBlocksCreateParameterList();

            foreach (KeyValuePair<string, object> p in paramList)
            {
                IntPtr nativeParam = IntPtr.Zero;
                try
                {
                    // A null value still keeps its key on the native side, as an integer parameter
                    // whose value is never set.
                    if (p.Value == null)
                    {
                        nativeParam = Native.AVBlocksCreateIntParameter();
                    }
                    else
                    {
                        // The order of these checks decides the parameter kind: buffers and
                        // strings are tested before numbers, and stream info last. The native
                        // handle made by ToNative is released once it has been attached.
                        if (p.Value is MediaBuffer)
                        {
                            MediaBuffer buffer = (MediaBuffer)p.Value;
                            nativeParam = Native.AVBlocksCreateMediaBufferParameter();
                            var nativeBuffer = buffer.ToNative();
                            Native.MediaBufferParameter_setBuffer(nativeParam, nativeBuffer);
                            Native.Reference_release(nativeBuffer);
                        }
                        else if (p.Value is string)
                        {
                            nativeParam = Native.AVBlocksCreateStringParameter();
                            Native.StringParameter_setValue(nativeParam, (string)p.Value);
                        }
                        else if (GetInteger(p.Value, out var integer))
                        {
                            nativeParam = Native.AVBlocksCreateIntParameter();
                            Native.IntParameter_setValue(nativeParam, integer);
                        }
                        else if (GetFloat(p.Value, out var floatVal))
                        {
                            nativeParam = Native.AVBlocksCreateFloatParameter();
                            Native.FloatParameter_setValue(nativeParam, floatVal);
                        }
                        else if (p.Value is VideoStreamInfo)
                        {
                            VideoStreamInfo si = (VideoStreamInfo)p.Value;
                            nativeParam = Native.AVBlocksCreateVideoStreamInfoParameter();
                            var nativeStreamInfo = si.ToNative();
                            Native.VideoStreamInfoParameter_setVideoStreamInfo(nativeParam, nativeStreamInfo);
                            Native.Reference_release(nativeStreamInfo);
                        }
                    }
                }
                catch (Exception)
                {
                }

                // Only values that produced a native parameter get named and added to the list.
                if (IntPtr.Zero != nativeParam)
                {
                    Native.Parameter_setName(nativeParam, p.Key);
                    Native.ParameterList_add(nativeList, nativeParam);
                    // Drops the reference returned by the create call, once the parameter has been
                    // handed to the list.
                    Native.Reference_release(nativeParam);
                }
            }

            return nativeList;
        }

        private static bool GetInteger(object param, out long integer)
        {
            integer = 0;

            if (param is bool || 
                param is sbyte || 
                param is byte || 
                param is Int16 || 
                param is UInt16  || 
                param is Int32 || 
                param is UInt32  || 
                param is Int64 || 
                param is UInt64  || 
                param.GetType().IsEnum )
            {
                integer = Convert.ToInt64(param);
                return true;
            }

            return false;
        }

        private static bool GetFloat(object param, out double val)
        {
            val = 0;

            // Single widens to double exactly, so a float value of 0.5f becomes 0.5.
            if (param is Single || param is Double)
            {
                val = Convert.ToDouble(param);
                return true;
            }

            return false;
        }

    }
}
