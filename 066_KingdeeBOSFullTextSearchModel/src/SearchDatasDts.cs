using System;
using System.Collections.Generic;

namespace Kingdee.BOS.FullTextSearch.Model
{
    /// <summary>
    /// 字段值类型
    /// </summary>
    [Serializable()]
    public class SearchDatasDts
    {
        /// <summary>
        /// 单据元数据
        /// </summary>
        public MetaDts MetaDts { get; set; }

        /// <summary>
        /// 数据记录
        /// </summary>
        public List<SearchDataItemDts> DateItems { get; set; }
    }
}
