/*
 * Event data raised before a data policy runs during BOM expansion, carrying the expansion context
 * rows, the policy type, whether this is the source-to-result download, and a Cancel flag handlers
 * can set.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.ENG.BomExpand.PlugIn.Args
{
    /// <summary>
    /// 执行数据策略前置事件参数
    /// </summary>
    public class BeforeExecuteDataPolicyEventArgs : EventArgs
    {
        public BeforeExecuteDataPolicyEventArgs(IEnumerable<BomExpandContext> expandContextRows)
        {
            this.ExpandContextRows = expandContextRows;
            this.IsSourceToResult = false;
            // Both flags start false, so the policy runs unless a handler sets Cancel to true.
            this.Cancel = false;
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

        /// <summary>
        /// 是否取消
        /// </summary>
        public bool Cancel { get; set; }
    }
}
