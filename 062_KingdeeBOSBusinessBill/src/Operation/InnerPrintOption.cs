using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.NotePrint;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 打印预览里面“打印”按钮的内置打印配置
    /// </summary>
    public class InnerPrintOption
    {
        /// <summary>
        /// 打印完成后跳转之后打开页面
        /// </summary>
		public Action AfterNotePrint;

        /// <summary>
        /// 打印完成后的回调函数
        /// </summary>
        public Action<string, List<PrintJob>> AfterSingleNotePrintCommandSend;
    }
}
