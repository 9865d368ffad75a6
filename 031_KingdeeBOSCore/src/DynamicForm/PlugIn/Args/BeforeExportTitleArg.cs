/*
 * Event data carrying the column titles of an exported Excel file, so a plug-in can change them
 * before they are written.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 导出单据Excel文件标题前事件参数；插件可改写列标题
    /// </summary>
    public class BeforeExportTitleArg : EventArgs
    {
        public BeforeExportTitleArg(List<ExportExcelTitle> exportExcelTitleList)
        {
            // The caller's list is stored as is, not copied, so edits made through it reach the
            // caller.
            this.ExportExcelTitleList = exportExcelTitleList;
        }

        /// <summary>
        /// 导出的列标题
        /// </summary>
        public List<ExportExcelTitle> ExportExcelTitleList { get; set; }
    }
}
