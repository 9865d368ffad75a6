using System;
using System.Collections.Generic;

namespace Kingdee.BOS.FullTextSearch.Model
{
    /// <summary>
    /// 数据记录类型
    /// </summary>
    [Serializable()]
    public class SearchDataItemDts
    {

        /// <summary>
        /// 数据日志对象
        /// </summary>
        public DTSLogInfo LogInfo { get; set; }

        /// <summary>
        /// 字段显示值
        /// </summary>
        public Dictionary<string, object> FieldsValues { get; set; }
    }
}
