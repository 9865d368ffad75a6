using System;

namespace Kingdee.BOS.Install.Core.WebApi
{
    /// <summary>
    /// 扩展类型
    /// </summary>
    public static class ExtType
    {
        /// <summary>
        /// 是否为简单类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsSimpleType(this Type type)
        {
            return true;
        }
    }
}
