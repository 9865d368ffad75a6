using System;
using Kingdee.BOS;

namespace IxbeNo.Core
{
    /// <summary>
    /// 分表属性类
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public class SplitAttribute : Attribute
    {
        /// <summary>
        /// Sql的数据类型
        /// </summary>
        public KDDbType KeyType { get; set; } 

        /// <summary>
        /// 用于拼接后缀的顺序
        /// </summary>
        public int BuildIndex { get; set; }

        /// <summary>
        /// 是否允许属性值为空,允许时为空的属性不拼接后缀
        /// </summary>
        public bool EnableNull { get; set; }

    }
}
