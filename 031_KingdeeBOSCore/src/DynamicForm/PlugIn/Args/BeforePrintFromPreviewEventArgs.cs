/*
 * Event arguments passed before printing from the preview area, carrying the print job id, the
 * view and its print jobs, all settable after construction.
 */
using Kingdee.BOS.Core.NotePrint;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 预览区打印之前的参数
    /// </summary>
    public class BeforePrintFromPreviewEventArgs : System.EventArgs
    {
        public string PrintJobId { get; set; }

        public IDynamicFormView View { get; set; }

        public List<PrintJob> PrintJobs { get; set; }

        /// <summary>
        /// 如果设置Cancel为True，则不再处理后续逻辑
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Stores the arguments as given; a null print job list is not replaced with an empty one.
        /// </summary>
        public BeforePrintFromPreviewEventArgs(string printJobId, IDynamicFormView view, List<PrintJob> printJobs)
        {
            this.PrintJobId = printJobId;
            this.View = view;
            this.PrintJobs = printJobs;
        }
    }
}
