/*
 * A wrapper over DynamicObject.Contains that accepts null, so callers can test a property name on
 * a data package that may be missing.
 */
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 数据包工具
    /// </summary>
    public static class DynamicObjectUtils
    {
        /// <summary>
        /// 数据包的类型是否有该属性（不分大小写）；数据包为null时为false
        /// </summary>
        public static bool Contains(DynamicObject dataObject, string propertyName)
        {
            return dataObject != null && dataObject.Contains(propertyName);
        }
    }
}
