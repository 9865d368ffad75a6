using System;
using System.Collections.Generic;

namespace Kingdee.BOS.DataEntity
{
    /// <summary>
    /// 忽略大小写字符串哈希Set
    /// </summary>
    public class KDHashSetIgnoreCase : HashSet<string>
    {
        /// <summary>
        /// 忽略大小写字符串哈希Set构造函数
        /// </summary>
        public KDHashSetIgnoreCase()
            : base(StringComparer.OrdinalIgnoreCase)
        {
            
        }
    }
}
