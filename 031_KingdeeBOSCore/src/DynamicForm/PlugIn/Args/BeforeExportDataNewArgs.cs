/*
 * Event data raised before export. The exported table or data set is passed as a plain object that
 * the plug-in may change. Its reference, operation type and first-page flag are fixed at
 * construction. File type and header flag stay settable; they start at their defaults (the enum's
 * zero value and false) because no constructor sets them.
 */
using System;
using Kingdee.BOS.Core.Enums;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 导出数据之前事件参数。DataSource 是要导出的 DataTable 或 DataSet，插件可以直接修改它。
    /// </summary>
    public class BeforeExportDataNewArgs : EventArgs
    {
        /// <summary>
        /// Defaults: operation type None, and the data is treated as the first batch.
        /// </summary>
        public BeforeExportDataNewArgs(object dataSource)
            : this(dataSource, BOSEnums.ExportOperateType.None, true)
        {
        }

        /// <summary>
        /// The first batch is assumed here too, so batched exports that pass later pages must use
        /// the three-argument form.
        /// </summary>
        public BeforeExportDataNewArgs(object dataSource, BOSEnums.ExportOperateType exportOperateType)
            : this(dataSource, exportOperateType, true)
        {
        }

        /// <param name="dataSource">要导出的数据（DataTable/DataSet）</param>
        /// <param name="exportOperateType">导出操作类型</param>
        /// <param name="isFirstPage">是否第一批数据</param>
        public BeforeExportDataNewArgs(object dataSource, BOSEnums.ExportOperateType exportOperateType, bool isFirstPage)
        {
            // Only the reference is read-only. The DataTable or DataSet it points to can still be
            // edited by the plug-in.
            this.DataSource = dataSource;
            this.ExportOperateType = exportOperateType;
            this.IsFirstPage = isFirstPage;
        }

        /// <summary>
        /// 要导出的数据（DataTable/DataSet）
        /// </summary>
        public object DataSource { get; private set; }

        /// <summary>
        /// 导出操作类型
        /// </summary>
        public BOSEnums.ExportOperateType ExportOperateType { get; private set; }

        /// <summary>
        /// 是否第一批数据
        /// </summary>
        public bool IsFirstPage { get; private set; }

        /// <summary>
        /// 导出的Excel文件格式
        /// </summary>
        public BOSEnums.ExcelFileType ExportFileType { get; set; }

        /// <summary>
        /// 是否导出表头
        /// </summary>
        public bool IsExportHeader { get; set; }
    }
}
