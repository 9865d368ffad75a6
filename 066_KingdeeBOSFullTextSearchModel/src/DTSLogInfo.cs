using System;

namespace Kingdee.BOS.FullTextSearch.Model
{
    /// <summary>
    /// 数据增量日志
    /// </summary>
    [Serializable()]
    public class DTSLogInfo
    {
        /// <summary>
        /// 日志ID
        /// </summary>
        public string LogID { get; set; }

        /// <summary>
        /// 单据ID
        /// </summary>
        public string FID { get; set; }

        /// <summary>
        /// 增量类型(0-新增、1-修改、2-删除)
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 处理状态(0-未处理、1-处理完成)
        /// </summary>
        public int SynStatus { get; set; }
    }
}
