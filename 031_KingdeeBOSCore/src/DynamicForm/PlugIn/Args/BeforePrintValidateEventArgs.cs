/*
 * Event data raised before printing. It carries the ids of the bills to print and an initially
 * empty list to which plug-ins add the bills that need print-control checks.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.NotePrint;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 点击打印前事件参数：插件在 ValidateInfos 中加入要做打印控制检查的单据
    /// </summary>
    public class BeforePrintValidateEventArgs : EventArgs
    {
        public BeforePrintValidateEventArgs(string[] billIds)
        {
            this.BillIds = billIds;
            // Starts empty rather than null, so handlers can add to it at once. An empty list
            // means no check runs.
            this.ValidateInfos = new List<PrintValidateInfo>();
        }

        /// <summary>
        /// 要打印的单据内码
        /// </summary>
        public string[] BillIds { get; private set; }

        /// <summary>
        /// 需要检查打印控制的单据；为空时不做检查
        /// </summary>
        public List<PrintValidateInfo> ValidateInfos { get; set; }
    }
}
