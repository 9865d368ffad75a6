/*
 * Serializable holder of an integer progress value and a status message.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using IxbeNo.Core.MFG.EnumConst;
using System;

namespace IxbeNo.Core.MFG.SFC
{
    /// <summary>
    /// 执行进度上下文
    /// </summary>
    [Serializable]
    public class ExecuteProgressContext
    {
        public ExecuteProgressContext()
        {
            this.ProgressValue = 0;
            // An empty string rather than null, so the message can be displayed or concatenated
            // without a null check.
            this.ProgressMessage = @"";
        }
        /// <summary>
        /// An int here, while APSProgressContext uses a decimal.
        /// </summary>
        public int ProgressValue { get; set; }
        public string ProgressMessage { get; set; }
    }
}
