namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// Default format and type used when a form print is exported.
    /// </summary>
    public class NotePrintExportDefaultSetting
    {
        /// <summary>
        /// 使用表单打印导出到 excel 默认配置
        /// </summary>
        public bool UseNotePrintExportDefault { set; get; }

        /// <summary>
        /// 表单打印导出格式
        /// </summary>
        public ExportFileType NotePrintExportFileType { set; get; }

        /// <summary>
        /// 表单打印导出类型
        /// </summary>
        public ExportType NotePrintExportType { set; get; }

        /// <summary>
        /// 使用自定义导出pdf功能
        /// </summary>
        public bool UsedCustomExportPDF { set; get; }
    }
}
