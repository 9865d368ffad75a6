using System;
using System.Collections.Generic;
using Kingdee.BOS.KDThread;

namespace Kingdee.BOS.Core.List
{
    /// <summary>
    /// 设置树结构列表的过滤参数
    /// </summary>
    [Serializable]
    public class TreeViewFilterParameter : Kingdee.BOS.Core.CommonFilter.FilterParameter
    {
        /// <summary>
        /// 忽略选中的节点
        /// </summary>
        public Boolean IgnoreSelectedGroupIds { get; set; }
    }
}
