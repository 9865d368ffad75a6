/*
 * Event arguments that carry the PrintExportInfo of a print export to handlers; the public setter
 * lets a handler replace it.
 */
using Kingdee.BOS.Core.NotePrint;
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class AfterPrintExportEventArgs : EventArgs
    {
        public AfterPrintExportEventArgs(PrintExportInfo exportInfo)
        {
            this.ExportInfo = exportInfo;
        }
        /// <value>The export result.</value>
        public PrintExportInfo ExportInfo { get; set; }
    }
}
