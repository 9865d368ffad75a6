using System;
using Kingdee.BOS.Core.NotePrint;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 点击打印导出前事件参数；插件把 ExportInfo 置空即取消导出，或换成自己的导出信息
    /// </summary>
    public class BeforePrintExportEventArgs : EventArgs
    {
        /// <summary>
        /// 打印导出信息
        /// </summary>
        public PrintExportInfo ExportInfo { get; set; }
    }
}
