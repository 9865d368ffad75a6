/*
 * Carries the extra inputs of a quick lookup query on top of QueryBuilderParemeter: keyword, JSON
 * lookup configuration, optional paging, and switches for caching, blank-filter paging and match
 * mode.
 */
using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.Core.SqlBuilder
{
    [Serializable]
    public class QuickLookupParemeter : QueryBuilderParemeter
    {
        public string KeyWord { get; set; }
        public JSONObject LookupConfig { get; set; } 
        /// <summary>
        /// Nullable, so an unset start or limit differs from zero.
        /// </summary>
        public int? start { get; set; }
        public int? limit { get; set; }
        /// <summary>
        /// 是否不使用缓存，定位时不使用缓存，确保定位到的值是实时的
        /// </summary>
        public bool StopCache { get; set; }

        /// <summary>
        /// 在F7快速查找界面，没有任何过滤条件时是否开启分页
        /// </summary>
        public bool IsBlankSplitQueryEnabled { get; set; }

        /// <summary>
        /// 基础资料SQL方案定位元数据属性LookupMatchType取值配置为不分大小写、是否全匹配
        /// 1仅ignoreCase
        /// 2:ignoreCase + exactMatch
        /// 3:ignoreCase + unExactMatch
        /// 4:caseSensitive + exactMatch
        /// 5:caseSensitive + unExactMatch
        /// </summary>
        public string LookupMatchType { get; set; }

        public bool IsDisableRowGoal { get; set; }
    }
}
