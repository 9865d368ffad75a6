/*
 * Carries the settings for one print export: the form view, the bill ids, and the output file name
 * and type. For each of PDF and Excel it has an on/off flag with its own print template id, plus
 * the Excel file type, a source and a template type. It only holds values and checks none of them.
 */
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.NotePrint
{
    public class PrintExportForEmailInfo
    {
        public IDynamicFormView View { get; set; }

        public string[] BillIds { get; set; }

        public string ExportFileName { get; set; }

        public ExportType ExportType { get; set; }

        /// <summary>
        /// 是否导出Pdf
        /// </summary>
        public bool IsExportPdf { get; set; }

        /// <summary>
        /// 作为Pdf的打印模板Id
        /// </summary>
        public string ExportPdfTemplateId { get; set; }

        /// <summary>
        /// 是否导出Excel
        /// </summary>
        public bool IsExportExcel { get; set; }

        /// <summary>
        /// 作为Excel的打印模板Id
        /// </summary>
        public string ExportExcelTemplateId { get; set; }

        public ExportFileType ExcelFileType { get; set; }

        public PrintExportForEmailInfoSource PrintExportForEmailInfoSource { get; set; }

        public NotePrintTemplateType NotePrintTemplateType { get; set; }
    }
}
