namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// Default output settings applied when printing or exporting to Excel.
    /// </summary>
    public class ExcelPrintExportDefaultSetting
    {
        /// <summary>
        /// 使用excel 打印默认配置
        /// </summary>
        public bool UseExcelPrintExportDefault { set; get; }

        /// <summary>
        /// excel 打印导出类型
        /// </summary>
        public ExportType ExcelPrintExportType { set; get; }
    }
}
