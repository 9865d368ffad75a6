/*
 * Event data passed after a data policy has run during BOM expansion, carrying the expansion
 * context rows, the policy type and whether the run was the source-to-result download.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.ENG.BomExpand.PlugIn.Args
{
    /// <summary>
    /// 执行数据策略后置事件参数
    /// </summary>
    public class AfterExecuteDataPolicyEventArgs : EventArgs
    {
        public AfterExecuteDataPolicyEventArgs(IEnumerable<BomExpandContext> expandContextRows)
        {
            this.ExpandContextRows = expandContextRows;
            // IsSourceToResult starts false and PolicyType stays null until set.
            this.IsSourceToResult = false;
        }

        /// <summary>
        /// 拆解上下文数据
        /// </summary>
        public IEnumerable<BomExpandContext> ExpandContextRows { get; set; }

        /// <summary>
        /// 数据策略类型
        /// </summary>
        public Type PolicyType { get; set; }

        /// <summary>
        /// 是否源单拆解结果下载
        /// </summary>
        public bool IsSourceToResult { get; set; }
    }
}
