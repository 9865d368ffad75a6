using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.BackData.Args
{
    /// <summary>
    /// 归档时间校验入参
    /// </summary>
    [Serializable]
    public class BackDataCheckTimeArg
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public BackDataCheckTimeArg()
        {
            // The lists start out empty and never null, so callers can add to them directly.
            this.FormIds = new List<string>();
            this.BackRuleIds = new List<string>();
        }

        /// <summary>
        /// 单据标识
        /// </summary>
        public List<string> FormIds { get; set; }

        /// <summary>
        /// 归档方案标识
        /// </summary>
        public List<string> BackRuleIds { get; set; }

        /// <summary>
        /// 是否反归档
        /// </summary>
        public bool IsRecover { get; set; }

        /// <summary>
        /// 归档日期
        /// </summary>
        public DateTime BackDate { get; set; }

        /// <summary>
        /// 归档来源任务标识
        /// </summary>
        public string SoureBackDataTaskId { get; set; }
    }
}
