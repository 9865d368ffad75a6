/*
 * Reads platform-level switches and values from the system parameter store. Each method resolves
 * SystemParameterServiceHelper by its assembly-qualified name through TypesContainer and looks up
 * the static GetParamter overload taking a Context, two longs, two strings and a long. It invokes
 * that overload for the "BOS_PlatformConfig" parameter type with organization, business object and
 * key all 0, and the methods differ only in the parameter ID. The boolean readers treat a null
 * result as false. GetSpecialChars calls GetSpecialCharQueryEnabled first and reads the characters
 * only when that switch is on.
 */
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Core.Util
{
    
    public class SysParameterUtils
    {
        /// <summary>
        /// 根据系统参数确定一周的第一天是否为星期一
        /// true，星期一
        /// false，非星期一
        /// </summary>
        /// <param name="ctx">用户会话Context</param>
        /// <returns>一周的第一天是否为星期一</returns>
        public static bool GetFirstDayOfWeekIsMonday(Context ctx)
        {
            // Resolving the helper by name at run time means this assembly needs no compile-time
            // reference to it; the lookup is repeated on every call.
            var systemParameterServiceType = TypesContainer.GetOrRegister("Kingdee.BOS.ServiceHelper.SystemParameterServiceHelper,Kingdee.BOS.ServiceHelper");
            // The exact parameter type list picks one GetParamter overload; if none matches,
            // GetMethod returns null.
            var methodInfo = systemParameterServiceType.GetMethod("GetParamter", new Type[] {
                typeof(Context),
                typeof(long),
                typeof(long),
                typeof(string),
                typeof(string),
                typeof(long)
            });

            // A null target for Invoke marks the call as static, and the argument order must
            // follow the type list above.
            Object ret = methodInfo.Invoke(null, new object[]
            {
                ctx,                                        //上下文
                0,                                                 //组织
                0,                                                 //业务对象ID
                "BOS_PlatformConfig",                            //参数类型
                "FilterStartDayIsMonday",                             //参数ID
                0                                               //参数Key
            });
            // A null result reads as false; otherwise Convert.ToBoolean accepts a boxed bool, text
            // such as "True", or a number, where any nonzero value gives true.
            var result = ret != null && Convert.ToBoolean(ret);

            return result;
        }

        /// <summary>
        /// 动态表单查询方案中特殊符号启用
        /// true,启用
        /// false，不启用
        /// </summary>
        /// <returns></returns>
        public static bool GetSpecialCharQueryEnabled(Context ctx)
        {
            // Same lookup and invoke as GetFirstDayOfWeekIsMonday with ID
            // FSpecialCharQueryEnabled; GetSpecialChars depends on this result.
            var systemParameterServiceType = TypesContainer.GetOrRegister("Kingdee.BOS.ServiceHelper.SystemParameterServiceHelper,Kingdee.BOS.ServiceHelper");
            var methodInfo = systemParameterServiceType.GetMethod("GetParamter", new Type[] {
                typeof(Context),
                typeof(long),
                typeof(long),
                typeof(string),
                typeof(string),
                typeof(long)
            });

            Object ret = methodInfo.Invoke(null, new object[]
            {
                ctx,                                        //上下文
                0,                                                 //组织
                0,                                                 //业务对象ID
                "BOS_PlatformConfig",                            //参数类型
                "FSpecialCharQueryEnabled",                             //参数ID
                0                                               //参数Key
            });
            var result = ret != null && Convert.ToBoolean(ret);

            return result;
        }

        /// <summary>
        /// 动态表单查询方案中弹出框显示名称：
        /// false：控件名称 + 字段名
        /// true： 字段名+ 控件名称
        /// </summary>
        /// <returns></returns>
        public static bool GetIsShowFlexTypeNameInPopupBoxMode(Context ctx)
        {
            var systemParameterServiceType = TypesContainer.GetOrRegister("Kingdee.BOS.ServiceHelper.SystemParameterServiceHelper,Kingdee.BOS.ServiceHelper");
            var methodInfo = systemParameterServiceType.GetMethod("GetParamter", new Type[] {
                typeof(Context),
                typeof(long),
                typeof(long),
                typeof(string),
                typeof(string),
                typeof(long)
            });

            Object ret = methodInfo.Invoke(null, new object[]
            {
                ctx,                                        //上下文
                0,                                                 //组织
                0,                                                 //业务对象ID
                "BOS_PlatformConfig",                            //参数类型
                "IsShowFlexTypeNameInPopupBoxMode",                             //参数ID
                0                                               //参数Key
            });
            var result = ret != null && Convert.ToBoolean(ret);

            return result;
        }

        /// <summary>
        /// 动态表单查询方案中特殊符号值：默认为：[_
        /// </summary>
        /// <returns></returns>
        public static string GetSpecialChars(Context ctx)
        {
            // When special-character querying is off this returns "" without reading
            // FSpecialChars, so any stored characters are ignored.
            if (!GetSpecialCharQueryEnabled(ctx))
            {
                return "";
            }
            var systemParameterServiceType = TypesContainer.GetOrRegister("Kingdee.BOS.ServiceHelper.SystemParameterServiceHelper,Kingdee.BOS.ServiceHelper");
            var methodInfo = systemParameterServiceType.GetMethod("GetParamter", new Type[] {
                typeof(Context),
                typeof(long),
                typeof(long),
                typeof(string),
                typeof(string),
                typeof(long)
            });

            Object ret = methodInfo.Invoke(null, new object[]
            {
                ctx,                                        //上下文
                0,                                                 //组织
                0,                                                 //业务对象ID
                "BOS_PlatformConfig",                            //参数类型
                "FSpecialChars",                             //参数ID
                0                                               //参数Key
            });
            // A null result keeps the empty default, which the next check then replaces.
            string result = "";
            if (ret != null)
            {
                result = ObjectUtils.GetString(ret);
                
            }
            // Null, empty or whitespace-only values fall back to "[_", so callers get "[_"
            // whenever the feature is on but no characters are stored.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(result))
            {
                return "[_";
            }
            return result;
        }

        /// <summary>
        /// 不显示禁用类型，所有查询按钮全部过滤禁用类型（禁用类型默认只存在查询总表中）
        /// </summary>
        /// <returns></returns>
        public static bool IsFilterNotDiplayFobidTypes(Context ctx)
        {
            var systemParameterServiceType = TypesContainer.GetOrRegister("Kingdee.BOS.ServiceHelper.SystemParameterServiceHelper,Kingdee.BOS.ServiceHelper");
            var methodInfo = systemParameterServiceType.GetMethod("GetParamter", new Type[] {
                typeof(Context),
                typeof(long),
                typeof(long),
                typeof(string),
                typeof(string),
                typeof(long)
            });

            // Read the same way as the other switches; a missing or null value means false.
            Object ret = methodInfo.Invoke(null, new object[]
            {
                ctx,                                        //上下文
                0,                                                 //组织
                0,                                                 //业务对象ID
                "BOS_PlatformConfig",                            //参数类型
                "FNOTDISFOBTYPES",                             //参数ID
                0                                               //参数Key
            });
            var result = ret != null && Convert.ToBoolean(ret);

            return result;
        }
    }
}
